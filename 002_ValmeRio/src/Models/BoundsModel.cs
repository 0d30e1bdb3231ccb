namespace ValmeRio.Models
{
    /// <summary>
    /// The visible map area of a search. Nothing sets one yet, so searches go by location.
    /// </summary>
    public class BoundsModel
    {
    }
}
