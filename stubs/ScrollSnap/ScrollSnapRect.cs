// Stands in for the scroll-snap UI script ScrollSnapRect: the children of the ScrollRect's content
// are pages, and the rect snaps to one of them. The next/previous buttons, SetPage and the end of a
// drag change the page; OnChangePage is raised with the page at start and on each SetPage.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollSnapRect : MonoBehaviour, IEndDragHandler
{
    public int startingPage;
    public Button nextButton;
    public Button prevButton;

    public UnityAction<int> OnChangePage;
    public UnityAction OnChangePageButtonsClick;

    ScrollRect scrollRect;
    int currentPage;
    bool started;
    bool raised;

    int PageCount
    {
        get { return scrollRect != null && scrollRect.content != null ? scrollRect.content.childCount : 0; }
    }

    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
        if (nextButton != null)
            nextButton.onClick.AddListener(NextScreen);
        if (prevButton != null)
            prevButton.onClick.AddListener(PreviousScreen);
        started = true;
        SetPage(startingPage);
    }

    // A caller whose Start sets OnChangePage after this Start has run gets the page on the next frame.
    void Update()
    {
        if (!raised && OnChangePage != null)
            SetPage(currentPage);
    }

    public void SetStartingPage(int page)
    {
        startingPage = page;
        if (started)
            SetPage(page);
    }

    public void SetPage(int page)
    {
        currentPage = PageCount > 0 ? Mathf.Clamp(page, 0, PageCount - 1) : Mathf.Max(page, 0);
        if (PageCount > 1)
            scrollRect.horizontalNormalizedPosition = (float)currentPage / (PageCount - 1);
        if (OnChangePage != null)
        {
            raised = true;
            OnChangePage(currentPage);
        }
    }

    public void NextScreen()
    {
        OnChangePageButtonsClick?.Invoke();
        if (PageCount == 0 || currentPage < PageCount - 1)
            SetPage(currentPage + 1);
    }

    public void PreviousScreen()
    {
        OnChangePageButtonsClick?.Invoke();
        if (currentPage > 0)
            SetPage(currentPage - 1);
    }

    // Snaps to the page nearest to where the drag left the rect.
    public void OnEndDrag(PointerEventData eventData)
    {
        if (PageCount > 1)
            SetPage(Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (PageCount - 1)));
    }
}
