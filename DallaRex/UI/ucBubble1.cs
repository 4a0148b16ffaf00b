namespace DallaRex.UI
{
    /// <summary>
    /// The community bubble placed on a game form (ShowBubble).
    /// </summary>
    public class ucBubble1 : ucBubble
    {
    }
}
