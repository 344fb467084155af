using System;

/// <summary>
/// Events from the publisher's forms to the map: refresh the menu's red point, rebuild the scroll view.
/// </summary>
public static class TempEventManager
{
    public static Action delegateShowRedPointEvent;
    public static Action delegateRefreshScrollViewEvent;
}
