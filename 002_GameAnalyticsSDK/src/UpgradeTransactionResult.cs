/// <summary>
/// Upgrade outcomes; ItemSuccessfulUpgraded is 0, so it is the default value.
/// </summary>
public enum UpgradeTransactionResult
{
    ItemSuccessfulUpgraded,
    ItemNotExist,
    ItemNotBought,
    NotEnoughGold,
    MaximalUpgrade,
    NetworkError
}
