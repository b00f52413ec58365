/*
 * Carries a chosen map's name, size label, XML text and game type.
 */
namespace MainMenu
{
    public class ScenarioContent : PageContent
    {
        public GameType _type;
        public string _name;
        public string _size;
        public string _file;
    }
}
