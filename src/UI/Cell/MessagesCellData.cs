/*
 * Holds what one message cell needs: the message and whether lives were full when the data was
 * built, both fixed at construction; CellControllerType ties it to MessagesCellController.
 */
using Renrebex.UI;
using System;
using Renrebex.ColorSwitch.Messaging;

namespace Renrebex.ColorSwitch.Ui.Cell
{
    public class MessagesCellData : AbstractCellData
    {
        public MessagesCellData(CsMessage data, bool areLivesFull)
        {
            UserMessageData = data;
            AreLivesFull = areLivesFull;
        }

        public CsMessage UserMessageData { get; private set; }

        public bool AreLivesFull { get; private set; }

        public override Type CellControllerType
        {
            get { return typeof (MessagesCellController); }
        }
    }
}
