using System;
using System.Globalization;
using MideNoUIFW;
using UnityEngine;

namespace UIProject
{
    /// <summary>
    /// The daily sign-in: its form opens the first time the map is entered each day.
    /// </summary>
    public class SignInMgr
    {
        public const string LastOpenDayKey = "SignInMgr.LastOpenDay";

        public static readonly SignInMgr Instance = new SignInMgr();

        public Func<DateTime> Now = () => DateTime.Now;

        public void checkSignOpen()
        {
            string today = Now().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (PlayerPrefs.GetString(LastOpenDayKey) == today)
            {
                return;
            }
            PlayerPrefs.SetString(LastOpenDayKey, today);
            UIManager.GetInstance().ShowUIForms("SignInUI");
        }
    }
}
