/*
 * Acts as one node in a search-result navigation chain, between its owning SearchListItem and its
 * own SearchLabels. Next moves forward and Preview moves backward. TunnelIn passes the request to
 * the owner with CompareObj, while BubbleUp steps through the labels in order and hands control
 * back to the owner past either end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Core;

using ZALRELIN.UI.Main;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class SearchItem : ISearchUINavigate
    {        
        public SearchItem(SearchListItem owner)
        {
            this.Owner = owner;            
            this.Lables = new List<SearchLabel>();
        }

        public SearchItem(SearchListItem owner, object compareObj)
            :this(owner)
        {            
            this.CompareObj = compareObj;            
        }

        /// <summary>
        /// Passed to the owner on TunnelIn so it can locate this item. It is null when the item is
        /// built with the one-argument constructor.
        /// </summary>
        public object CompareObj
        {
            get;
            private set;
        }

        public void ScrollToContainerView(object sender)
        {
            this.Owner.ScrollToContainerView(this);
        }

        public bool SelectHighLight(object sender, bool enable)
        {
            return this.Owner.SelectHighLight(sender, enable);            
        }

        public SearchListItem Owner
        {
            get;
            private set;
        }

        /// <summary>
        /// Ordered labels, visited by Next from first to last and by Preview from last to first.
        /// </summary>
        public List<SearchLabel> Lables
        {
            get;
            private set;
        }

        #region ISearchUINavigate 成员

        public void Next(object sender, NavigateType type)
        {
            switch(type)
            {
                case NavigateType.TunnelIn:
                    this.Owner.Next(this.CompareObj, type);
                    break;
                case NavigateType.BubbleUp:
                    // When the owner bubbles into this item, navigation enters the first label.
                    // With no labels it falls through to the sender check below.
                    if(sender == this.Owner && this.Lables.Count > 0)
                    {
                        this.Lables[0].Next(this, NavigateType.TunnelIn);   
                    }
                    else
                    {
                        SearchLabel label = sender as SearchLabel;
                        if (label != null)
                        {
                            // A label not in the list gives -1 and, like the last label, hands
                            // control back to the owner. With three labels, a call from label 1
                            // goes to label 2, and one from label 2 goes to the owner.
                            int ix = this.Lables.IndexOf(label);
                            if(ix < this.Lables.Count - 1 && ix >= 0)
                            {
                                this.Lables[++ix].Next(this, NavigateType.TunnelIn);
                            }
                            else
                            {
                                this.Owner.Next(this, NavigateType.BubbleUp);
                            }
                        }
                        else
                        {
                            this.Owner.Next(this, NavigateType.BubbleUp);
                        }
                    }
                    
                    break;
            }
        }

        public void Preview(object sender, NavigateType type)
        {
            switch (type)
            {
                case NavigateType.TunnelIn:
                    this.Owner.Preview(this.CompareObj, type);
                    break;
                case NavigateType.BubbleUp:
                    if (sender == this.Owner && this.Lables.Count > 0)
                    {
                        // Backward entry from the owner starts at the last label.
                        this.Lables[this.Lables.Count - 1].Preview(this, NavigateType.TunnelIn);
                    }
                    else 
                    {
                        SearchLabel label = sender as SearchLabel;
                        if (label != null)
                        {
                            int ix = this.Lables.IndexOf(label);
                            // Stepping back from label 0, or from a label not in the list, returns
                            // control to the owner.
                            if (ix > 0)
                            {
                                this.Lables[--ix].Preview(this, NavigateType.TunnelIn);
                            }
                            else
                            {
                                this.Owner.Preview(this, NavigateType.BubbleUp);
                            }
                        }
                        else
                        {
                            this.Owner.Preview(this, NavigateType.BubbleUp);
                        }
                    }
                    
                    break;
            }
        }

        #endregion
    }
}
