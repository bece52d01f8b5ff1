/*
 * Callback signature that takes one bool flag, isNeedCheck, and returns nothing.
 */
using UnityEngine;

public delegate void CheckLicenceDelegate(bool isNeedCheck);
