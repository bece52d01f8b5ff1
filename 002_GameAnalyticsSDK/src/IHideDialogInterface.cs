/*
 * Internal contract with one method, Hide, so callers can hide any implementer through one call
 * without knowing its concrete type.
 */
using UnityEngine;

internal interface IHideDialogInterface
{
    void Hide();
}
