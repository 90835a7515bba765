/*
 * Routes logged exceptions to the MenuController's exception display, with message and stack trace
 * joined by a newline. The static flag stops repeat setup calls from subscribing twice. Other log
 * types, and scenes without a MenuController, are ignored.
 */
using System;
using UnityEngine;

public class DevExceptionHandler : MonoBehaviour
{
    static bool isExceptionHandlingSetup = false;
    
    public static void setupExceptionHandling()
    {
        if (isExceptionHandlingSetup == false)
        {
            MDebug.Log("SETUP EXCEPTION HANDLER");
            isExceptionHandlingSetup = true;
            // Main-thread logs only: the handler finds the MenuController, which only the main
            // thread may do.
            Application.logMessageReceived += handleException;
        }
    }
    
    static void handleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            MenuController c = FindObjectOfType<MenuController>();
            if (c == null)
            {
                return;
            }
            c.showException(condition + "\n" + stackTrace);
        }
    }
}
