/*
 * Base for data passed to a page's Open; holds nothing itself.
 */
namespace MainMenu
{
    public class PageContent
    {

    }
}
