using System;
using UnityEngine;

/// <summary>
/// Sends unhandled exceptions to the menu's on-screen exception display.
/// </summary>
public class DevExceptionHandler : MonoBehaviour
{
    static bool isExceptionHandlingSetup = false;
    
    public static void setupExceptionHandling()
    {
        // The flag stops a second setup from subscribing the handler twice.
        if (isExceptionHandlingSetup == false)
        {
            MDebug.Log("SETUP EXCEPTION HANDLER");
            isExceptionHandlingSetup = true;
            Application.logMessageReceived += handleException;
            // Also registered for threaded logs, so an exception may be reported once through each
            // event.
            Application.logMessageReceivedThreaded += handleException;
        }
    }
    
    static void handleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            MenuController c = FindObjectOfType<MenuController>();
            if (c == null)
            {
                // Exceptions raised before a MenuController exists are dropped.
                return;
            }
            c.showException(condition + "\n" + stackTrace);
        }
    }
}
