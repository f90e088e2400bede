/// <summary>
/// How the shop puts a skin on the pet: a material on its renderer, or a whole prefab reloaded.
/// </summary>
public enum PetLoadType
{
    Material,
    Prefab
}
