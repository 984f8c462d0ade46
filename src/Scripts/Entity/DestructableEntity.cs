/// <summary>
/// An Entity subtype that adds no members of its own.
/// </summary>
public class DestructableEntity : Entity
{
}
