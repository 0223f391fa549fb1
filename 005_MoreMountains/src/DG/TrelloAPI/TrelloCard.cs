/*
 * Card data with string defaults; due and urlSource default to the text "null", not a null
 * reference.
 */
namespace DG.TrelloAPI
{
    public class TrelloCard
    {
        public string name = "";
        public string desc = "";
        public string pos = "bottom";
        public string due = "null";
        public string idList = "";
        public string urlSource = "null";
    }
}
