namespace DallaRex.UI
{
    /// <summary>
    /// A store page: the same browser window in the MDI host as the community page, whose close
    /// also raises PayWindowCloseEvents.
    /// </summary>
    public class FrmWeb : FrmCommunity
    {
        public FrmWeb(string url) : base(url)
        {
            FormClosed += (s, e) => ApplicationManager.FirePayWindowCloseEvents();
        }
    }
}
