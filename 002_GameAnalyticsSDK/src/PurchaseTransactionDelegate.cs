/*
 * Callback signature carrying a PurchaseTransactionResult plus an int named goldLeft.
 */
using UnityEngine;

public delegate void PurchaseTransactionDelegate(PurchaseTransactionResult result, int goldLeft);
