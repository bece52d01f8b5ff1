/*
 * Callback signature that hands an EquipTransactionResult to its listener and returns nothing.
 */
using UnityEngine;

public delegate void EquipTransactionDelegate(EquipTransactionResult result);
