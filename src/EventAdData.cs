/*
 * Declares two callback delegates: one with no arguments, one taking a slot id string.
 */
using UnityEngine;

public delegate void EventAdData();
public delegate void EventAdImage(string slotId);
