/*
 * Opens and closes another page in its place, handing it a GameTypeContent with this proxy's game
 * type and ignoring any content passed in.
 */
namespace MainMenu
{
    public class GameTypeContent : PageContent
    {
        public GameType _type;
    }

    public class ProxyPage : PageController
    {
        public GameType _type;
        public PageController _master;

        public override void Open(PageContent content)
        {
            GameTypeContent gc = new GameTypeContent {_type = _type};
            _master.Open(gc);
        }

        public override void Close()
        {
            _master.Close();
        }
    }
}
