/*
 * Groups search hits for one list of items. Each SearchItem stands for one compared object,
 * matched by reference, and holds the SearchLabel results for its texts. CheckAddItemData records
 * hits while searching, CheckReplaceHtmlLabel later overlays the matching on-screen label, and
 * CleanAll removes overlays and results. As a navigation node it steps through its items in order
 * and hands control to the SearchManager at either end.
 */
using System;
using System.Collections.Generic;
using WUL.Ctrls;
using WUL.Ctrls.Html;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class SearchListItem : ISearchUINavigate
    {
        public SearchListItem(SearchManager owner, ISearchUINavigate uiNavigate)
        {
            Owner = owner;
            Items = new List<SearchItem>();
            UINavigate = uiNavigate;
        }
        public SearchManager Owner { get; private set; }

        public List<SearchItem> Items { get; private set; }

        public ISearchUINavigate UINavigate { get; private set; }

        /// <summary>
        /// Returns false for empty text, a null compareObj or a missing owner. Hits for an object
        /// already seen join its existing item. A new item is added to Items only when this text
        /// matched, so objects without hits leave nothing behind. The label keeps the text as its
        /// CompareObj for later lookup.
        /// </summary>
        public bool CheckAddItemData(string text, object compareObj)
        {
            if(string.IsNullOrEmpty(text) || compareObj == null || Owner == null){ return false; }


            bool addItem = true;
            SearchItem item = FindItemByCompareObj(compareObj);

            if(item == null) { item = new SearchItem(this, compareObj); }
            else { addItem = false; }

            SearchLabel label = new SearchLabel(item, text);

            if(label.ContainText(text,Owner.SearchStrings))
            {
                item.Lables.Add(label);
                if(addItem) { Items.Add(item); }
                return true;
            }
            return false;
            
        }

        /// <summary>
        /// Finds the item for compareObj by reference, then the label whose recorded text matches
        /// orgLabel's current text, and overlays that label. Returns false when either lookup fails
        /// or the overlay is refused.
        /// </summary>
        public bool CheckReplaceHtmlLabel(IGControlContainer lbContainer, object compareObj, GLabel orgLabel)
        {
            if(lbContainer == null || compareObj == null || orgLabel == null || Owner == null) 
            {
                return false;
            }

            SearchItem item = FindItemByCompareObj(compareObj);
            SearchLabel label = FindLabelByCompareObj(item, orgLabel.Text);

            return label != null && label.BeginReplaceHtmlLabel(lbContainer, orgLabel);
        }

        /// <summary>
        /// Searches orgLabel's own text directly. Each matching call adds a new item with no
        /// compare object, so repeated calls for the same label add separate items.
        /// </summary>
        public bool CheckReplaceHtmlLabel(IGControlContainer lbContainer, GLabel orgLabel)
        {
            if(lbContainer == null || orgLabel == null || Owner == null)
            {
                return false;
            }


            SearchItem item = new SearchItem(this);
            SearchLabel label = new SearchLabel(item);

            if(label.ContainText(orgLabel.Text, Owner.SearchStrings))
            {
                item.Lables.Add(label);
                Items.Add(item);
                return label.BeginReplaceHtmlLabel(lbContainer, orgLabel);
            }
            return false;

        }

        /// <summary>
        /// Removes every overlay and clears runs, labels and items, working from the end of each
        /// list.
        /// </summary>
        public void CleanAll()
        {
            for(int i = Items.Count- 1; i >= 0;i--)
            {
                SearchItem item = Items[i];
                for(int j = item.Lables.Count - 1; j >= 0; j--)
                {
                    SearchLabel label = item.Lables[j];
                    label.EndReplaceHtmlLabel();
                    label.Runs.Clear();
                    
                }
                item.Lables.Clear();
            }
            Items.Clear();
        }



        #region ISearchUINavigate Members


        public bool SelectHighLight(object sender, bool enable)
        {
            return Owner.SelectHighLight(sender, enable);
        }

        /// <summary>
        /// ParentBubbleUp goes to both the UI navigator, if any, and the owner. Entering from the
        /// owner starts at the first item. A call from an item moves to the next one. After the
        /// last item, or for an unknown sender, control returns to the owner with BubbleUp.
        /// </summary>
        public void Next(object sender, NavigateType type)
        {
            if(type == NavigateType.ParentBubbleUp)
            {
                if(UINavigate != null) { UINavigate.Next(sender, type); }
                Owner.Next(sender, type);
                return;
            }

            if(sender == Owner && Items.Count > 0)
            {
                //选择第一个子节点
                Items[0].Next(this, NavigateType.TunnelIn);
                return;
            }
            SearchItem si = sender as SearchItem;
            if(si != null)
            {
                int idx = Items.IndexOf(si);
                if(idx < (Items.Count -1) && idx >= 0)
                {
                    Items[++idx].Next(this, NavigateType.TunnelIn);
                }
                else
                {
                    //选择父节点
                    Owner.Next(this, NavigateType.BubbleUp);
                }
            }
            else
            {
                Owner.Next(this, NavigateType.BubbleUp);
            }
        }

        /// <summary>
        /// Mirror of Next: entering from the owner starts at the last item, and stepping moves to
        /// the preceding item.
        /// </summary>
        public void Preview(object sender, NavigateType type)
        {
            if(type == NavigateType.ParentBubbleUp)
            {
                if(UINavigate != null) { UINavigate.Preview(sender, type); }
                Owner.Preview(sender, type);
                return;
            }

            if(sender == Owner && Items.Count > 0)
            {
                Items[Items.Count - 1].Preview(this, NavigateType.TunnelIn);
                return;
            }
            SearchItem si = sender as SearchItem;
            if(si != null)
            {
                int idx = Items.IndexOf(si);
                if(idx > 0)
                {
                    Items[--idx].Preview(this, NavigateType.TunnelIn);
                }
                else
                {
                    //选择父节点
                    Owner.Preview(this, NavigateType.BubbleUp);
                }
            }
            else
            {
                Owner.Preview(this, NavigateType.BubbleUp);
            }
        }

        public void ScrollToContainerView(object sender)
        {
            if(UINavigate != null) { UINavigate.ScrollToContainerView(sender); }
        }

        /// <summary>
        /// Linear search comparing by reference, so an equal but distinct object is not found.
        /// </summary>
        private SearchItem FindItemByCompareObj(object compareObj)
        {
            for(int i = 0; i < Items.Count;i++)
            {
                SearchItem item = Items[i];
                if(item.CompareObj == compareObj)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// A label matches when its text equals checkStr ignoring case, or appears inside checkStr
        /// with case counted. The first matching label in list order wins; labels without text are
        /// skipped.
        /// </summary>
        private SearchLabel FindLabelByCompareObj(SearchItem item, object compareObj)
        {
            if(item == null){ return null; }

            string checkStr = compareObj as string;
            if(string.IsNullOrEmpty(checkStr)) { return null; }


            for (int i = 0; i < item.Lables.Count; i++)
            {
                
                SearchLabel label = item.Lables[i];
                string cStr = label.CompareObj as string;
                if (!string.IsNullOrEmpty(cStr))
                {
                    if (string.Compare(cStr, checkStr, true) == 0)
                    {
                        return label;
                    }
                    if (checkStr.Contains(cStr))
                    {
                        return label;
                    }

                }

            }
            
            return null;
            
        }

        #endregion
    }

}
