/// <summary>
/// Model kinds numbered from 0; the last member, ModelCount, equals 14, the number of kinds
/// declared before it.
/// </summary>
public enum ModelType
{
    Man,
    Woman,
    Wooden,
    Bull,
    Orc,
    Skeleton,
    Egipt,
    Lizard,
    Stone,
    Lich,
    Lord,
    Eagle,
    FireMan,
    IceMan,
    ModelCount
}
