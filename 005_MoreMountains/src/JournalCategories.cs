/// <summary>
/// Lists the journal's entry categories, with values counted from 0 in order.
/// </summary>
public enum JournalCategories 
{
    YuisNotes,
    Creation,
    NeverWar,
    TimeKeepers
}
