using UnityEngine;

/// <summary>
/// Message box response when is closed.
/// </summary>
public enum AVMsgBoxResponse
{
    /// <summary>
    /// The "确认 / 是" button 被点击
    /// </summary>
    YES,
    /// <summary>
    /// The "否" button 被点击
    /// </summary>
    NO,
    /// <summary>
    /// The "确定" button 被点击
    /// </summary>
    OK
}

/// <summary>
/// Message box type, define the type of message box.
/// </summary>
public enum AVMsgBoxType
{
    /// <summary>
    /// Yes/No
    /// </summary>
    YES_NO,

    /// <summary>
    /// OK
    /// </summary>
    OK
}

/// <summary>
/// The Message box callback delegate.
/// </summary>
public delegate void AVMsgBoxHandler(AVMsgBoxResponse response);
