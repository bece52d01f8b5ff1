/*
 * Callback signature that passes a single int id and returns nothing.
 */
using UnityEngine;

public delegate void GetIdDelegate(int id);
