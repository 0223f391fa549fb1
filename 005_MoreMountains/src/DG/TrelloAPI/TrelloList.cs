/*
 * List data holding a name, board id and position, with pos defaulting to "bottom".
 */
namespace DG.TrelloAPI
{
    public class TrelloList
    {
        public string name = "";
        public string idBoard = "";
        public string pos = "bottom";
    }
}
