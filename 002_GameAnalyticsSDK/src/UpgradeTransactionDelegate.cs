/*
 * Callback signature carrying the upgrade result, the gold left and the new item level.
 */
using UnityEngine;

public delegate void UpgradeTransactionDelegate(UpgradeTransactionResult result, int goldLeft, int newItemLevel);
