/// <summary>
/// Purchase outcomes; ItemSuccessfullPurchased is 0 and is therefore the default value.
/// </summary>
public enum PurchaseTransactionResult
{
    ItemSuccessfullPurchased,
    LevelRequirementMismatch,
    NotEnoughtGold,
    AlreadyHave,
    UnknownId,
    NetworkError
}
