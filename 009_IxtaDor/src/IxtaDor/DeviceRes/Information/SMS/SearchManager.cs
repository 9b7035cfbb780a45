/*
 * Top of the search navigation tree. It holds the search terms, the list items with hits, the list
 * item last in use and the selected run. Setting SearchText splits the terms and clears all
 * results. Next and Preview move the selection across list items, wrapping at the ends, and hand
 * over to the UI navigator when nothing more is found. navigateUp decides whether the first or the
 * last child is picked when entering a level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WUL.Ctrls;
using WUL.Ctrls.Html;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class SearchManager : ISearchUINavigate
    {
        private SearchListItem lastListItem;
        private SearchRun currentRun;

        /// <summary>
        /// Direction of the last move: Next sets it to false and Preview to true; CalcInitIndex
        /// reads it.
        /// </summary>
        private bool navigateUp;
        /// <summary>
        /// Set by SetNavigateMode and consumed by the next InitSelectHighLightDelayLoad, which then
        /// drops the current run.
        /// </summary>
        private bool delayLoad;


        private string searchStr = string.Empty;

        public SearchManager(ISearchUINavigate uiNavigate)
        {
            ListItems = new List<SearchListItem>();
            UINavigate = uiNavigate;
        }

        /// <summary>
        /// Ignored while there is no search text; only this method can switch delayLoad on.
        /// </summary>
        public void SetNavigateMode(bool delayLoad, bool naviagetUp = false)
        {
            if(string.IsNullOrEmpty(searchStr)) { return; }
            navigateUp = naviagetUp;
            if(delayLoad) { this.delayLoad = true; }
        }

        public string SearchText
        {
            get { return searchStr; }
            set
            {
                // Only a real change counts: the comparison ignores case and surrounding spaces,
                // so setting ' Foo' after 'foo' keeps the old terms and results.
                if(string.Compare(searchStr.Trim(), value.Trim(), true) != 0)
                {
                    searchStr = value;
                    SearchStringChange(searchStr);
                }
            }
        }

        public SearchRun CurrentRun
        {
            get { return currentRun; }
            private set
            {
                if(currentRun != value)
                {
                    currentRun = value;
                }
            }
        }

        public ISearchUINavigate UINavigate { get; private set; }
        public List<SearchListItem> ListItems { get; private set; }
        public string[] SearchStrings { get; private set; }

        public bool PageLoading { get; private set; }

        /// <summary>
        /// PageLoading stays true for the duration of the call. With a remembered run and a
        /// different list item, the run is highlighted again in its own label. If that fails, or
        /// the list item is unchanged, the run is called with this manager as sender. It therefore
        /// bubbles to its label, which moves to the next or previous run according to navigateUp.
        /// </summary>
        public bool InitSelectHighLightDelayLoad(SearchListItem listItem)
        {
            PageLoading = true;

            if(delayLoad == true)
            {
                currentRun = null;
                delayLoad = false;
            }

            if(currentRun != null)
            {
                bool navSuccess = false;
                if(lastListItem != listItem)
                {
                    navSuccess = currentRun.SelectHighLight(currentRun.Owner, true);
                }

                if(!navSuccess)
                {
                    if(navigateUp)
                    {
                        currentRun.Preview(this, NavigateType.TunnelIn);
                    }
                    else
                    {
                        currentRun.Next(this, NavigateType.TunnelIn);
                    }
                }
                PageLoading = false;
                return true;
            }
            
            bool select = InitSelectHighLightRunInno(listItem);
            PageLoading = false;
            return select;
        }

        public bool InitSelectHighLightRun(SearchListItem listItem)
        {
            return InitSelectHighLightRunInno(listItem);
        }

        /// <summary>
        /// Requires listItem to have items, then picks the first or last item of lastListItem
        /// according to navigateUp.
        /// </summary>
        public SearchItem FindSearchItem(SearchListItem listItem)
        {
            if(listItem != null && listItem.Items.Count > 0)
            {
                return lastListItem.Items[CalcInitIndex(lastListItem.Items)];
            }
            return null;
        }

        /// <summary>
        /// Clears results and navigation state but keeps the search terms.
        /// </summary>
        public void CleanAll()
        {
            foreach (SearchListItem si in ListItems)
            {
                si.CleanAll();
            }
            ListItems.Clear();
            if(lastListItem != null) { lastListItem = null; }
            if(currentRun != null) { currentRun = null; }
            navigateUp = false;
            delayLoad = false;
        }

        /// <summary>
        /// Finds the list item by reference to its UI navigator and makes it lastListItem. The
        /// previous lastListItem is cleaned first, even when it is this same item.
        /// </summary>
        public SearchListItem FindByUINavigate(ISearchUINavigate listItemUINavigate)
        {
            if(listItemUINavigate == null) { return null; }
            foreach(SearchListItem si in ListItems)
            {
                if(si.UINavigate == listItemUINavigate)
                {
                    ResetLastListItem(si);
                    return si;
                }
            }
            return null;
        }

        #region ISearchUINavigate Members

        public void ScrollToContainerView(object sender)
        {
            if(UINavigate != null) { UINavigate.ScrollToContainerView(sender); }
        }

        /// <summary>
        /// Any SearchRun arriving here becomes the current run. Returns true when there is no UI
        /// navigator.
        /// </summary>
        public bool SelectHighLight(object sender, bool enable)
        {
            SearchRun sr = sender as SearchRun;
            if(sr != null)
            {
                CurrentRun = sr;
            }

            return UINavigate == null || UINavigate.SelectHighLight(this, enable);
        }

        /// <summary>
        /// A call from the UI with a current run continues from that run. Otherwise the list item
        /// after the sender is chosen, wrapping from the last to the first; with 3 items, a sender
        /// at 2 gives 0. A sender not in the list also gives 0. A list item with hits gets a fresh
        /// selection, falling back to stepping on from the current run. Without hits, the UI is
        /// asked to move on.
        /// </summary>
        public void Next(object sender, NavigateType type)
        {
            navigateUp = false;
            if(type == NavigateType.ParentBubbleUp)
            {
                UINaviageNext(sender, type);
                return;
            }

            if(sender == UINavigate && CurrentRun != null)
            {
                CurrentRun.Next(this, NavigateType.TunnelIn); 
                return;
            }

            int idx = ListItems.IndexOf(sender as SearchListItem);
            idx = (idx != (ListItems.Count - 1)) ? (idx + 1) : 0;

            if(idx != -1 && idx < ListItems.Count)
            {
                SearchListItem nextListItem = ListItems[idx];
                if(nextListItem.Items.Count > 0)
                {
                    if(!InitSelectHighLightRunInno(nextListItem))
                    {
                        if(CurrentRun != null)
                        {
                            CurrentRun.Next(CurrentRun.Owner, NavigateType.TunnelIn);
                        }
                    }

                    return;
                }
            }
            if(lastListItem != null) { UINaviageNext(lastListItem.UINavigate, NavigateType.BubbleUp); }

        }

        /// <summary>
        /// Mirror of Next, walking backwards: it takes the list item before the sender, wrapping
        /// from the first to the last, and a sender not in the list gives the last index.
        /// </summary>
        public void Preview(object sender, NavigateType type)
        {
            navigateUp = true;
            if(type == NavigateType.ParentBubbleUp)
            {
                UINaviagePreview(sender, type);
                return;
            }

            if(sender == UINavigate && CurrentRun != null)
            {
                CurrentRun.Preview(this, NavigateType.TunnelIn);
                return;
            }

            int idx = ListItems.IndexOf(sender as SearchListItem);
            idx = (idx > 0) ? (idx - 1) : (ListItems.Count - 1);
            if(idx >= 0 && idx < ListItems.Count)
            {
                SearchListItem preListItem = ListItems[idx];
                if(preListItem.Items.Count > 0)
                {
                    if(!InitSelectHighLightRunInno(preListItem))
                    {
                        if(CurrentRun != null)
                        {
                            CurrentRun.Preview(CurrentRun.Owner, NavigateType.TunnelIn);
                        }
                    }
                    return;
                }
            }
            if(lastListItem != null) { UINaviagePreview(lastListItem.UINavigate, NavigateType.BubbleUp); }

        }

        #endregion

        /// <summary>
        /// With a null listItem, lastListItem becomes the first or last list item, or the method
        /// returns true when there are none. FindSearchItem then returns null, so only the existing
        /// current run is selected again. Otherwise the item, label and run are each picked as
        /// first or last by navigateUp. Returns true when no run is current.
        /// </summary>
        private bool InitSelectHighLightRunInno(SearchListItem listItem)
        {
            if(listItem == null)
            {
                if(ListItems.Count > 0) { lastListItem = ListItems[CalcInitIndex(ListItems)]; }
                else { return true; }
            }

            SearchItem si = FindSearchItem(listItem);
            if(si != null && si.Lables.Count > 0)
            {
                SearchLabel sl = si.Lables[CalcInitIndex(si.Lables)];
                if(sl != null && sl.Runs.Count > 0)
                {
                    CurrentRun = sl.Runs[CalcInitIndex(sl.Runs)];
                }
            }

            return CurrentRun == null || CurrentRun.SelectHighLight(this, true);
        }

        /// <summary>
        /// Gives 0 when moving down and Count-1 when moving up; callers check Count first, because
        /// an empty list would give -1 when moving up.
        /// </summary>
        private int CalcInitIndex(ICollection list)
        {
            return (navigateUp? (list.Count - 1) : 0);
        }


        /// <summary>
        /// Splits the text on single spaces and drops empty parts, so 'ab  cd ' gives 'ab' and
        /// 'cd'; empty text leaves SearchStrings null.
        /// </summary>
        private void SearchStringChange(string searchStr)
        {
            SearchStrings = null;
            if(!string.IsNullOrEmpty(searchStr))
            {
                SearchStrings = searchStr.Split(new string[]{" "}, StringSplitOptions.RemoveEmptyEntries);
            }
            CleanAll();
        }

        private void ResetLastListItem(SearchListItem item)
        {
            if(lastListItem != null)
            {
                lastListItem.CleanAll();
            }
            lastListItem = item;
        }



        /// <summary>
        /// Forwards only when a UI navigator exists and a list item has been in use.
        /// </summary>
        private void UINaviagePreview(object sender, NavigateType type)
        {
            if(UINavigate != null && lastListItem != null) { UINavigate.Preview(sender, type); }
        }

        private void UINaviageNext(object sender, NavigateType type)
        {
            if(UINavigate != null && lastListItem != null) { UINavigate.Next(sender, type); }
        }

        
    }

    /// <summary>
    /// Page-load request holding a load type and an AutoLoad flag; the object constructor always
    /// uses SetPage and also stores a compare object.
    /// </summary>
    public class SearchPageLoadParam
    {
        public SearchPageLoadParam(PageLoadType loadType, bool autoLoad = true)
        {
            LoadType = loadType;
            AutoLoad = autoLoad;
        }

        public SearchPageLoadParam(object setPageCompareObj, bool autoLoad = true)
            : this(PageLoadType.SetPage, autoLoad)
        {
            CompareObj = setPageCompareObj;
        }

        public PageLoadType LoadType { get; private set; }
        public object CompareObj { get; private set; }

        public bool AutoLoad { get; private set; }
    }

    public enum PageLoadType
    {
        NextPage,
        PreviousPage,
        LastPage,
        FirstPage,
        Refresh,
        SetPage,
        InitPage,
        PageUp,
        PageDown,
        InitLoad
    }
}
