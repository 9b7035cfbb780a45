/*
 * One highlighted span inside a SearchLabel's markup and the lowest navigation node. Entering it
 * from its label selects it. Any other call passes up to the label, which moves to a neighbouring
 * run. SortMethod orders runs before merging.
 */
using System;
using System.Collections.Generic;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class SearchRun : ISearchUINavigate
    {
        public SearchRun(SearchLabel owner, int idx, int len)
        {
            Owner = owner;
            Index = idx;
            Length = len;
        }
        public SearchLabel Owner { get; private set; }

        /// <summary>
        /// Settable so that SearchLabel can merge runs and shift Index to markup offsets.
        /// </summary>
        public int Index { get; set; }
        public int Length { get; set; }




        #region ISearchUINavigate Members

        public void ScrollToContainerView(object sender)
        {
            Owner.ScrollToContainerView(this);
        }

        /// <summary>
        /// Turning a highlight on also scrolls it into view; the label's result is returned.
        /// </summary>
        public bool SelectHighLight(object sender, bool enable)
        {
            bool resault = Owner.SelectHighLight(this, enable);
            if(enable) { ScrollToContainerView(this); }

            return resault;
        }

        /// <summary>
        /// A TunnelIn from the owning label selects this run, falling back to the label's
        /// ParallelLoad when selection fails. Any other call bubbles up to the label.
        /// </summary>
        public void Next(object sender, NavigateType type)
        {
            if(sender == Owner && type == NavigateType.TunnelIn)
            {
                if(!SelectHighLight(this, true)) 
                { 
                    Owner.Next(this, NavigateType.ParallelLoad);
                }
            }
            else
            {
                Owner.Next(this, NavigateType.BubbleUp);
            }
        }

        public void Preview(object sender, NavigateType type)
        {
            if(sender == Owner && type == NavigateType.TunnelIn)
            {
                if(!SelectHighLight(this, true)) 
                { 
                    Owner.Preview(this, NavigateType.ParallelLoad);
                }
            }
            else
            {
                Owner.Preview(this, NavigateType.BubbleUp);
            }
        }

        #endregion

        public override string ToString()
        {
            return string.Format("idx: {0} len:{1}",Index,Length);
        }

        internal class SortMethod : IComparer<SearchRun>
        {
            #region IComparer<SearchRun> Members

            /// <summary>
            /// Sorts by ascending Index, longer first on equal Index: (1,4),(3,2),(3,5) sorts as
            /// (1,4),(3,5),(3,2).
            /// </summary>
            public int Compare(SearchRun x, SearchRun y)
            {
                if(x.Index > y.Index) { return 1; }
                else if(x.Index < y.Index) { return -1; }
                else if(x.Length > y.Length) { return -1; }
                else if (x.Length < y.Length) { return 1; }
                return 0;
            }

            #endregion
        }
    }
}
