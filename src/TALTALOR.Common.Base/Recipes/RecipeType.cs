namespace TALTALOR.Common.Recipes
{
    /// <summary>
    /// The kind of measurement a recipe makes
    /// </summary>
    public enum RecipeType
    {
        Thickness,
    }
}
