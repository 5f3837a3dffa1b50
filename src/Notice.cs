/*
 * Declares two enumerations: one of notice types and one of notice states.
 */
using UnityEngine;

public enum NoticeType {
    Common,
    Discounts
}
public enum NoticeState {
    NoticeInit,
    NoticeEnd,
    Gift,
    HW
}
