/*
 * Keeps a profile's journal: distinct page and goal names, the open page and tab, and the index of
 * the newest page. AddPage sets that index, and SortPages keeps it pointing at the same page.
 */
using System.Collections.Generic;

public class Journal
{
    public enum TabType
    {
        Story
    }

    public readonly List<string> pages = new List<string>();
    public readonly List<string> goals = new List<string>();
    public int currentPage;
    public TabType currentTab;
    public int lastAddedPage = -1;

    public int pagesCount
    {
        get { return pages.Count; }
    }

    public void AddPage(string page)
    {
        if (pages.Contains(page))
        {
            return;
        }
        pages.Add(page);
        lastAddedPage = pages.Count - 1;
        // Observers get the journal as sender; a duplicate page posts nothing.
        NotificationCenter.Post("JournalAddPage", this);
    }

    public void SortPages()
    {
        string added = lastAddedPage >= 0 ? pages[lastAddedPage] : null;
        pages.Sort(string.CompareOrdinal);
        // Example: pages b, a with lastAddedPage 0 sort to a, b, and lastAddedPage becomes 1.
        lastAddedPage = added != null ? pages.IndexOf(added) : -1;
    }

    public void GoToPage(int page)
    {
        currentPage = page;
    }

    public void GoalsAdd(string goal)
    {
        if (!goals.Contains(goal))
        {
            goals.Add(goal);
        }
    }

    public void GoalsRemove(string goal)
    {
        goals.Remove(goal);
    }
}
