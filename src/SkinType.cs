
/// <summary>
/// The colour slots of the arrow's tip and of the shapes: type1 to type3 are colour slots 0 to 2.
/// </summary>
public enum SkinType
{
    type1,
    type2,
    type3
}
