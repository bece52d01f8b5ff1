/// <summary>
/// Equip outcomes; ItemSuccesfullEquiped is value 0, so it is also the default of an uninitialized
/// field.
/// </summary>
public enum EquipTransactionResult
{
    ItemSuccesfullEquiped,
    LevelRequirementMismatch,
    ItemNotBuyed,
    NetworkError,
    ItemNotExist
}
