/*
 * Finds every occurrence of the search terms in one piece of text and merges overlapping hits into
 * SearchRun spans. It then builds an HTML copy of the text with each span wrapped in highlight
 * tags, rewriting run indexes to point into that HTML. BeginReplaceHtmlLabel overlays a plain
 * label with an HTML label showing the markup, and EndReplaceHtmlLabel undoes the overlay.
 * Navigation calls step between runs and hand control to the owning SearchItem at either end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using WUL.Ctrls;
using WUL.Ctrls.Html;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class SearchLabel : ISearchUINavigate
    {
        public SearchItem Owner { get; private set; }
        public object CompareObj { get; private set; }

        /// <summary>
        /// Custom tag names styled by BaseStylesheet: w wraps the whole text so it can break
        /// anywhere, c marks every hit, and h marks the one selected hit.
        /// </summary>
        private static readonly string WordBreakStartTag = "<w>";
        private static readonly string WordBreakEndTag = "</w>";
        private static readonly string HighLightStartTag = "<c>";
        private static readonly string HighLightEndTag = "</c>";
        private static readonly string SelectHighLightStartTag = "<h>";
        private static readonly string SelectHighLightEndTag = "</h>";
        private static readonly string NewLineTag = "<br>";
        private static readonly string BaseStylesheet 
            = "w{word-break:break-all;line-height:11pt;}"
                + "c{background-color:#3b96e3;color:white;}"
                + "h{background-color:#ff2e2e;color:white;}";


        /// <summary>
        /// HTML form of the matched text. ContainText builds it only when something matched; while
        /// it is null, BeginReplaceHtmlLabel refuses.
        /// </summary>
        private StringBuilder htmlHighLigthText;
        private GHtmlLabel replaceHtmlCtrl;
        private GLabel orgCtrl;
        private IGControlContainer container;

        public SearchLabel(SearchItem owner)
        {
            Owner = owner;
            Runs = new List<SearchRun>();
        }

        public SearchLabel(SearchItem owner, object compareObj)
            : this(owner)
        {
            CompareObj = compareObj;
        }

        /// <summary>
        /// Returns false for empty text or no terms. Each term is searched case-insensitively, and
        /// after a hit the scan resumes past it. Hits of one term therefore never overlap, but hits
        /// of different terms can.
        /// </summary>
        public bool ContainText(string checkStr, string[] searchStrs)
        {
            if(string.IsNullOrEmpty(checkStr) || searchStrs.Length == 0) { return false; }
            foreach(string str in searchStrs)
            {
                int i = 0;
                while(i < checkStr.Length)
                {
                    i = checkStr.IndexOf(str, i, StringComparison.InvariantCultureIgnoreCase);
                    if(i == -1) { break; }

                    Runs.Add(new SearchRun(this, i, str.Length));

                    i += str.Length;
                }
            }
            if(Runs.Count == 0){ return false; }
            htmlHighLigthText = new StringBuilder(checkStr);
            // Turns any '<' in the user text into '_' so it cannot open a tag in the generated
            // markup.
            htmlHighLigthText.Replace('<', '_');

            // Orders runs by ascending Index, longer first on ties; the merge loop below depends
            // on this order.
            Runs.Sort(new SearchRun.SortMethod());

            // Walks from the end, folding each run into an earlier run that it starts inside.
            // Example: runs (2,3) and (4,3) overlap because 4 < 2+3. The first becomes length
            // max(3, 4-2+3) = 5 and the second is removed.
            for(int i = Runs.Count - 1; i >= 1; i--)
            {
                SearchRun curSr = Runs[i];
                for(int j = i-1; j >= 0; j--)
                {
                    SearchRun preSr = Runs[j];
                    if(curSr.Index == preSr.Index)
                    {
                        if(curSr.Length > preSr.Length) { preSr.Length = curSr.Length; }
                        Runs.RemoveAt(i);
                        break;
                    }
                    else if(curSr.Index < (preSr.Index + preSr.Length))
                    {
                        preSr.Length = Math.Max(preSr.Length, curSr.Index - preSr.Index + curSr.Length);
                        Runs.RemoveAt(i);
                        break;
                    }
                }
            }

            // Counts the tag characters that will precede the last run's text once tagging is
            // done: one <w> plus every <c></c> pair. The loop below decreases it as it moves left.
            int htmlTagLength = Runs.Count * (HighLightStartTag.Length + HighLightEndTag.Length) + WordBreakStartTag.Length;

            // Inserts from the last run back so that earlier insert positions stay valid. Example,
            // one run at 5 with length 2: htmlTagLength starts at 7+3 = 10 and drops to 6, so
            // Index becomes 11. That is 3 for <w> plus 5 plus 3 for <c>, the first matched
            // character in the final string.
            for(int i = Runs.Count - 1; i >= 0; i--)
            {
                htmlHighLigthText.Insert(Runs[i].Index + Runs[i].Length, HighLightEndTag);
                htmlHighLigthText.Insert(Runs[i].Index, HighLightStartTag);
                htmlTagLength -= HighLightEndTag.Length;
                Runs[i].Index += htmlTagLength;

                htmlTagLength -= HighLightStartTag.Length;
            }
            htmlHighLigthText.Insert(0, WordBreakStartTag);
            htmlHighLigthText.Append(WordBreakEndTag);


            //避免换行失效
            ReplaceSpecialChars(new char[]{'\r','\n'}, NewLineTag);

            return true;
        }

        /// <summary>
        /// Returns false unless both controls are live, the label sits inside the container and
        /// ContainText has produced markup. On success the original label is hidden. A new HTML
        /// label copying its look is inserted just after it in the container's controls.
        /// </summary>
        public bool BeginReplaceHtmlLabel(IGControlContainer lbContainer, GLabel orgLabel)
        {
            if(orgLabel == null || lbContainer == null || lbContainer.IsDisposed || orgLabel.IsDisposed) 
            {
                return false; 
            }
            if(lbContainer.Contains(orgLabel) && htmlHighLigthText != null && htmlHighLigthText.Length > 0)
            {
                this.orgCtrl = orgLabel;
                container = lbContainer;
                orgCtrl.Visible = false;
                replaceHtmlCtrl = new GHtmlLabel();
                replaceHtmlCtrl.BaseStylesheet = BaseStylesheet;
                replaceHtmlCtrl.Size = orgCtrl.Size;
                replaceHtmlCtrl.Location = orgCtrl.Location;
                replaceHtmlCtrl.ForeColor = orgCtrl.ForeColor;
                replaceHtmlCtrl.Font = orgCtrl.Font;
                replaceHtmlCtrl.Margin = orgCtrl.Margin;
                // Shifts the HTML label right by 3 pixels plus the left padding and narrows it to
                // match, so its text lines up with the hidden label's text.
                replaceHtmlCtrl.Left += 3 + orgCtrl.Padding.Left;
                replaceHtmlCtrl.Width -= 3+ orgCtrl.Padding.Right + orgCtrl.Padding.Left;
                replaceHtmlCtrl.Top += orgCtrl.Padding.Top;
                // The height becomes twice the original plus 10; for example, 20 becomes 50.
                replaceHtmlCtrl.Height += orgLabel.Height + 10;
                replaceHtmlCtrl.Padding = orgCtrl.Padding;

               

                replaceHtmlCtrl.Text = htmlHighLigthText.ToString();

                int idx = container.GControls.IndexOf(orgCtrl);
                container.GControls.Insert(idx + 1, replaceHtmlCtrl);

                return true;

            }
            return false;
        }

        /// <summary>
        /// Removes and disposes the HTML overlay and shows the original label again. The overlay
        /// field is then null, so a second call returns false.
        /// </summary>
        public bool EndReplaceHtmlLabel()
        {
            if(container == null || replaceHtmlCtrl == null || orgCtrl == null
                || container.IsDisposed || replaceHtmlCtrl.IsDisposed || orgCtrl.IsDisposed)
            {
                return false;
            }
            if(container.Contains(orgCtrl) && container.Contains(replaceHtmlCtrl))
            {
                container.GControls.Remove(replaceHtmlCtrl);
                orgCtrl.Visible = true;
                replaceHtmlCtrl.Dispose();
                replaceHtmlCtrl = null;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Inserts newStr before each '\r' or '\n' in the markup, keeping the original characters,
        /// and shifts every run that lies after each insertion point. Positions are collected
        /// first, then inserted from the last back. A run after the k-th break (counting from 0)
        /// moves by (k+1) times newStr.Length. Example: with breaks at 4 and 9 and '&lt;br&gt;', a
        /// run at 12 moves by 8 and a run at 6 moves by 4.
        /// </summary>
        private void ReplaceSpecialChars(char[] oldChats, string newStr)
        {
            string curHtmlText = htmlHighLigthText.ToString();
            List<int> oldCharPosList = new List<int>();
            for(int i = 0; i < curHtmlText.Length; i++)
            {
                i = curHtmlText.IndexOfAny(oldChats, i);
                if(i == -1) { break; }
                oldCharPosList.Add(i);
            }
            int runIdx = (Runs.Count - 1);
            int curOffset = (newStr.Length * oldCharPosList.Count);
            for(int i = oldCharPosList.Count - 1; i >= 0; i--)
            {
                htmlHighLigthText.Insert(oldCharPosList[i], newStr);
                while(runIdx >= 0)
                {
                    if(Runs[runIdx].Index <= oldCharPosList[i]) { break; }

                    Runs[runIdx].Index += curOffset;
                    runIdx--;
                }
                curOffset -= newStr.Length;
            }
        }

        /// <summary>
        /// Matched spans. After ContainText they are in ascending, non-overlapping order, with
        /// Index pointing into the markup string.
        /// </summary>
        public List<SearchRun> Runs { get; private set; }

        #region ISearchUINavigate Members

        /// <summary>
        /// Estimates the run's vertical offset in proportion to its position in the markup, rounds
        /// it down to a multiple of 32 and scrolls there. Example: index 100, height 200 and text
        /// length 400 give 50, which rounds to 32. It then asks up to five enclosing scrollable
        /// controls to bring their child into view. Finally the Owner scrolls.
        /// </summary>
        public void ScrollToContainerView(object sender)
        {
            SearchRun sr = sender as SearchRun;
            if(sr != null && container != null)
            {
                GScrollableControl c = container as GScrollableControl;
                if(c != null && replaceHtmlCtrl != null && orgCtrl != null)
                {
                    int y = sr.Index*replaceHtmlCtrl.Height/replaceHtmlCtrl.Text.Length;
                    y = (y>>5)<<5;
                    
                    c.ScrollTo(new Point(0,y));
                }

                GControl control = c;
                int total = 0;
                while(control != null &&(c = control.Parent as GScrollableControl) != null)
                {
                    c.ScrollControlIntoView(control);
                    control = c;
                    if(++total > 4) { break; }
                }
            }
            Owner.ScrollToContainerView(this);
        }

        /// <summary>
        /// Enabling shows a copy of the markup with h tags around the run, inside its c tags.
        /// Disabling restores the plain markup. In a GPanel both adjust the height by 5. Returns
        /// false when there is no overlay; otherwise it returns the Owner's result.
        /// </summary>
        public bool SelectHighLight(object sender, bool enable)
        {
            SearchRun sr = sender as SearchRun;
            if(sr != null && replaceHtmlCtrl != null)
            {
                if(enable)
                {
                    StringBuilder curText = new StringBuilder(htmlHighLigthText.ToString());
                    curText.Insert(sr.Index + sr.Length, SelectHighLightEndTag);
                    curText.Insert(sr.Index, SelectHighLightStartTag);
                    replaceHtmlCtrl.Text = curText.ToString();
                    if(container is GPanel) { replaceHtmlCtrl.Height += 5; }
                }
                else { ResetHtmlCtrlText(); }

                return Owner.SelectHighLight(sr, enable);
            }
            return false;
        }

        private void ResetHtmlCtrlText()
        {
            if(replaceHtmlCtrl != null)
            {
                replaceHtmlCtrl.Text = htmlHighLigthText.ToString();
                if(container is GPanel) { replaceHtmlCtrl.Height -= 5; }
            }
        }

        /// <summary>
        /// ParentBubbleUp goes straight to the Owner. A call from the Owner enters the first run. A
        /// call from a run moves to the following run, or returns to the Owner with BubbleUp after
        /// the last run. With no overlay showing, the Owner is asked for a ParallelLoad instead.
        /// </summary>
        public void Next(object sender, NavigateType type)
        {
            if(type == NavigateType.ParentBubbleUp) 
            {
                Owner.Next(sender, type);
                return;
            }

            if(sender == Owner && Runs.Count > 0)
            {
                //匹配第一个run项
                Runs[0].Next(this, NavigateType.TunnelIn);
                return;
            }

            SearchRun sr = sender as SearchRun;

            ResetHtmlCtrlText();

            if(sr != null)
            {
                int idx = Runs.IndexOf(sr);
                if(idx < (Runs.Count - 1) && idx >= 0)
                {
                    if(replaceHtmlCtrl != null)
                    {
                        Runs[++idx].Next(this, NavigateType.TunnelIn);
                    }
                    else
                    {
                        Owner.Next(this, NavigateType.ParallelLoad);
                    }
                }
                else
                {
                    Owner.Next(this, NavigateType.BubbleUp);
                }
            }
            else
            {
                Owner.Next(this, NavigateType.BubbleUp);
            }
        }

        /// <summary>
        /// Mirror of Next: entering from the Owner starts at the last run, and stepping goes to the
        /// preceding run.
        /// </summary>
        public void Preview(object sender, NavigateType type)
        {
            if(type == NavigateType.ParentBubbleUp)
            {
                Owner.Preview(sender,type);
                return;
            }
            if(sender == Owner && Runs.Count > 0)
            {
                Runs[Runs.Count - 1].Preview(this, NavigateType.TunnelIn);
                return;
            }

            SearchRun sr = sender as SearchRun;

            ResetHtmlCtrlText();

            if(sr != null)
            {
                int idx = Runs.IndexOf(sr);
                if(idx > 0)
                {
                    if(replaceHtmlCtrl != null)
                    {
                        Runs[--idx].Preview(this, NavigateType.TunnelIn);
                    }
                    else
                    {
                        Owner.Preview(this, NavigateType.ParallelLoad);
                    }

                }
                else
                {
                    Owner.Preview(this, NavigateType.BubbleUp);
                }
            }
            else
            {
                Owner.Preview(this, NavigateType.BubbleUp);
            }
        }

        #endregion
    }
}
