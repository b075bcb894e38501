/*
 * Carries the settings for one popup as public fields with defaults: OK and cancel callbacks,
 * message text, button names, popup type (OK by default), an untyped argument and several flags;
 * it has no methods, so each value is the default or what the caller assigns.
 */
using UnityEngine;
using System;

public class PopupInfo
{
    public System.Action okAction;
    public System.Action cancelAction;
    public System.Action<bool> okActionGameLog;
    public System.Action<bool> cancelActionGameLog;

    public string taskName = string.Empty;
    public string message = string.Empty;
    public string message2 = string.Empty;

    public bool alwaysOnTop = false;

    public string okBtnName = "b1017";
    public string cancelBtnName = "b1018";

    public PopupManager.POPUPTYPE popupType = PopupManager.POPUPTYPE.OK;

    public object arg;

    public bool use_two_label = false;

    public bool isLock = true;
    public bool isLockBlack = true;

    public string scriptName = string.Empty;

    public int gameLogEnter = -1;
    // Set by GUICharacterMix for the gacha result popup; PopupManager does not read it.
    public bool hasCamera = false;
    /// <summary>
    /// Starts false; nothing in this class changes it.
    /// </summary>
    public bool _isClosing = false;
}
