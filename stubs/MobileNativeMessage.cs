// Native dialog stand-in (a plain stand-in): logs its title and message as the dialog would show them.
using UnityEngine;

public class MobileNativeMessage
{
    public MobileNativeMessage(string title, string message)
    {
        Debug.Log("Dialog: " + title + ": " + message);
    }
}
