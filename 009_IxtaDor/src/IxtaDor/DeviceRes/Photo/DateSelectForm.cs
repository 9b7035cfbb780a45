/*
 * A popup that lets the user pick a year and month, using the same twelve buttons either as a
 * month grid or as a page of twelve years. The title button's Text carries the state: a single
 * year in month mode, or a "first - last" range in year mode. Clicking the title opens the year
 * grid, clicking a year returns to months, and the arrows step one year or one twelve-year page.
 * StartTime and EndTime decide which buttons are enabled. Every close passes through FormClosing,
 * which reports either a cancel or the first day of the chosen month to OnResultsDate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Photo
{
    public class DateSelectForm : GHostForm
    {
        /// <summary>
        /// Says how the twelve grid buttons are read: as months 1–12, or as twelve consecutive
        /// years.
        /// </summary>
        private enum CurrentPageClass
        {
            Year,
            Month
        }

        #region class fild define

        /// <summary>
        /// 2012-08-22
        /// 用于记住 月份
        /// </summary>
        private Dictionary<int, GButton> dictBtn;

        /// <summary>
        /// 2012-08-22
        /// 当前界面类
        /// </summary>
        private CurrentPageClass pageClass = CurrentPageClass.Month;

        /// <summary>
        /// 当前选中的月份
        /// </summary>
        private int currentSelectMonth;

        /// <summary>
        /// 年菜单 开始 年份
        /// </summary>
        private int yearNode;

        /// <summary>
        /// 选择的日期
        /// </summary>
        private DateTime selectDate;

        //定义一个字段用于父按钮
        private GButton parent;

        /// <summary>
        /// A year of 1 (the default DateTime) counts as no bound only in Load and in the
        /// year-to-month switch. The arrow and title handlers compare these values directly, so an
        /// unset EndTime keeps the right arrow from advancing.
        /// </summary>
        private DateTime startDate;
        private DateTime endDate;

        /// <summary>
        /// Starts true, so any close other than Confirm or a double-click is reported as a cancel.
        /// </summary>
        private bool isCancel = true; 

        #endregion

        #region define event handle
        /// <summary>
        /// parentBtn is null when the form was built with the date-only constructor.
        /// </summary>
        public delegate void ResultsSelectedDateHandle(GButton parentBtn, DateTime date,bool isCancel);

        /// <summary>
        /// Assigned by the caller and invoked only from the FormClosing path.
        /// </summary>
        public ResultsSelectedDateHandle OnResultsDate;
        #endregion

        #region 构造函数


        public DateSelectForm(DateTime date)
        {
            // Must run first, because Init reads btn1..btn12 and InitDate indexes dictBtn.
            InitializeComponent();
            Init();
            InitDate(date);
        }

        public DateSelectForm(GButton button,DateTime date)
            : this(date)
        {
            parent = button;
            //加载控件初始化位置
            Point location = LocationOnClient(button);
            // Centres the form under the button. For example, with the button at X 300 and 100
            // wide and the form 280 wide, X = 300 - 140 + 50 = 210, and Y sits just below the
            // button's bottom edge.
            Location = new Point(location.X - Width / 2 + button.Width / 2, location.Y + button.Height);
        }

        #endregion

        /// <summary>
        /// Applies the bounds to the opening year only. StartTime and EndTime are set after the
        /// constructor, so this must wait for Load. It disables months before the start month when
        /// the title year is the start year, and months after the end month when it is the end
        /// year.
        /// </summary>
        private void DateSelectForm_Load(object sender, EventArgs e)
        {
            // The form opens in month mode, so the title holds a single year here.
            int years = int.Parse(btnCurrentDate.Text);
            if (startDate.Year != 1 && years == startDate.Year)
            {
                foreach (KeyValuePair<int, GButton> item in dictBtn)
                {
                    if (item.Key < startDate.Month)
                    {
                        item.Value.Enabled = false;
                    }
                }
            }

            if (endDate.Year != 1 && years == endDate.Year)
            {
                foreach (KeyValuePair<int, GButton> item in dictBtn)
                {
                    if (item.Key > endDate.Month)
                    {
                        item.Value.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// 2012-07-10
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Keys 1–12 match each button's Tag, which the click handler parses back into a month.
            dictBtn = new Dictionary<int, GButton>() { { 1, btn1 }, { 2, btn2 }, { 3, btn3 }, { 4, btn4 }, { 5, btn5 }, { 6, btn6 }, { 7, btn7 }, { 8, btn8 }, { 9, btn9 }, { 10, btn10 }, { 11, btn11 }, { 12, btn12 } };
        }

        /// <summary>
        /// 2012-07-10
        /// 初始化
        /// </summary>
        /// <param name="date"></param>
        private void InitDate(DateTime date)
        {
            pageClass = CurrentPageClass.Month; // 加载界面默认是月份界面
            btnCurrentDate.Text = date.Year.ToString(); // 设置当前 控件按钮
            dictBtn[date.Month].Checked = true; // 设置 月选中状态
            currentSelectMonth = date.Month;
            // Anchors year-page alignment. If the current year is 2025 this is 2019, so pages
            // start at 2007, 2019, 2031 and so on.
            yearNode = DateTime.Now.Year - 6;
        }

        #region 重写 窗口 lostfocus 事件 2012-08-22

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // Losing focus counts as a cancel, just like the Cancel button.
            if (!this.Focused)
            {
                isCancel = true;
                Close();
            }
        }

        #endregion

        #region 按钮事件处理，选择 月份事件 2012-08-22

        /// <summary>
        /// 2012-08-22
        /// 选择 月份事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void btnDate_Click(object sender, EventArgs e)
        {
            // In month mode the check moves to the clicked month. In year mode the clicked year
            // becomes the title, the grid turns back into months, and a month is re-checked.
            GButton btn = sender as GButton;

            //根据当前 界面判断要做什么
            switch (pageClass)
            {
                case CurrentPageClass.Month: //如果 当前界面月份 
                    dictBtn[currentSelectMonth].Checked = false;
                    btn.Checked = true;
                    // Tag always holds the month number, while Text is overwritten with years in
                    // year mode.
                    currentSelectMonth = int.Parse(btn.Tag.ToString());
                    break;
                case CurrentPageClass.Year:
                    pageClass = CurrentPageClass.Month;
                    btnCurrentDate.Text = btn.Text;

                    #region 初始化月份菜单
                    int date = int.Parse(btn.Text);
                    foreach (KeyValuePair<int, GButton> item in dictBtn)
                    {
                        // Restores the month numbers that year mode replaced with years.
                        item.Value.Text = item.Value.Tag.ToString();
                        if (startDate.Year != 1)
                        {
                            // For example, with StartTime 2019-03 and a click on 2019, months 1–2
                            // are disabled and skipped by continue, while months 3–12 go on to the
                            // end-bound check.
                            if (date <= startDate.Year)
                            {
                                if (item.Key < startDate.Month)
                                {
                                    item.Value.Enabled = false;
                                    continue;
                                }
                                else
                                { 
                                    item.Value.Enabled = true;
                                }
                            }
                            else
                            { 
                                item.Value.Enabled = true;
                            }
                        }

                        if (endDate.Year != 1)
                        {
                            if (date >= endDate.Year)
                            {
                                if (item.Key > endDate.Month)
                                {
                                    item.Value.Enabled = false;
                                    continue;
                                }
                                else
                                {
                                    item.Value.Enabled = true;
                                }
                            }
                            else
                            { 
                                item.Value.Enabled = true;
                            }
                        }

                        // Reached only when neither bound excluded this month.
                        item.Value.Enabled = true;
                    }
                    #endregion

                    // In year mode currentSelectMonth holds the key of the checked year button,
                    // not a month, so this unchecks that year button.
                    dictBtn[currentSelectMonth].Checked = false;
                    // selectDate was saved from the title year and checked month when the year
                    // grid opened. Returning to that same year restores its month; any other year
                    // checks the first enabled button in dictBtn's enumeration order.
                    if (selectDate.Year == date)
                    {
                        dictBtn[selectDate.Month].Checked = true;
                        currentSelectMonth = selectDate.Month;
                    }
                    else
                    {
                        foreach (KeyValuePair<int,GButton> item in dictBtn)
                        {
                            if (item.Value.Enabled)
                            { 
                                dictBtn[item.Key].Checked = true;
                                currentSelectMonth = item.Key;
                                break;
                            }
                        }
                    }
                    break;
            }
        } 
        #endregion

        /// <summary>
        /// Takes the button's Text as the month and closes with a non-cancel result.
        /// </summary>
        private void btn_MouseDoubleClick(object sender, EventArgs e)
        {
            if (sender is GButton)
            { 
                int result = int.Parse((sender as GButton).Text);
                currentSelectMonth = result;
                isCancel = false;
                Close();
            }
        } 


        #region 定义 datetime start end属性

        /// <summary>
        /// Set these before the form is shown so Load can apply them.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return startDate;
            }
            set
            {
                this.startDate = value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return endDate;
            }
            set
            {
                this.endDate = value;
            }
        } 
        #endregion

        #region 标题栏
        /// <summary>
        /// 2012-08-22
        /// 年选择 事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCurrentDate_Click(object sender, EventArgs e)
        {
            // Acts only in month mode; clicking the title while years are shown does nothing.
            switch (pageClass)
            {
                case CurrentPageClass.Month:
                    pageClass = CurrentPageClass.Year;

                    //进行年份的初始化
                    int date = int.Parse(btnCurrentDate.Text);
                    // Remembered so that btnDate_Click can restore this month if the same year is
                    // picked again.
                    selectDate = new DateTime(date, currentSelectMonth, 1);

                    int first = 0;
                    if (date > 0)
                    {
                        // C# % keeps the sign of the left operand, so the two branches below turn
                        // it into the distance back to an aligned page start. With yearNode 2019
                        // and year 2025, -6 becomes 6 and first is 2019. With year 2010, 9 becomes
                        // 3 and first is 2007.
                        int leave = (yearNode - date) % 12;
                        if (leave != 0)
                        {
                            if (yearNode < date)
                            {
                                leave = Math.Abs(leave);
                            }
                            else if (yearNode > date)
                            {
                                leave = 12 - leave;
                            }
                        }
                        first = date - leave;
                    }
                    else
                    {

                        first = 0;
                    }

                    // From here the title is a range, so other handlers read btn1 or btn12 for the
                    // year bounds.
                    btnCurrentDate.Text = first.ToString() + " - " + (first + 11).ToString();

                    foreach (KeyValuePair<int, GButton> item in dictBtn)
                    {
                        item.Value.Text = first.ToString();

                        // Only years inside the StartTime–EndTime years stay enabled; with EndTime
                        // unset, every year above 1 is disabled.
                        if (startDate.Year > first || endDate.Year < first)
                        {
                            item.Value.Enabled = false;
                        }
                        else
                        {
                            item.Value.Enabled = true;
                        }

                        // The post-increment compares before advancing, so the button showing the
                        // title year is checked and currentSelectMonth becomes that button's key.
                        if (date == first++)
                        {
                            dictBtn[currentSelectMonth].Checked = false;
                            item.Value.Checked = true;
                            currentSelectMonth = item.Key;
                        }
                    }
                    break;
            } 
        }

        /// <summary>
        /// 2012-08-22
        /// 向左
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            switch (pageClass)
            {
                case CurrentPageClass.Month:
                    int years = int.Parse(btnCurrentDate.Text);
                    // Steps back one year, but only while the title year is above the start year.
                    if (years > startDate.Year)
                    {
                        btnCurrentDate.Text = (years = years - 1).ToString();
                        bool isFrist = false;
                        foreach (KeyValuePair<int, GButton> item in dictBtn)
                        {
                            if (years > startDate.Year && years < endDate.Year)
                            {
                                item.Value.Enabled = true;
                            }
                            else if (years == startDate.Year)
                            {
                                // A year that fits none of these three cases leaves every button
                                // in its previous state.
                                item.Value.Enabled = item.Key >= startDate.Month;
                            }
                            else if (years == endDate.Year) 
                            {
                                item.Value.Enabled = item.Key <= endDate.Month;
                            }

                            // Checks the first enabled month in enumeration order.
                            if (!isFrist && item.Value.Enabled)
                            {
                                dictBtn[currentSelectMonth].Checked = false;
                                item.Value.Checked = true;
                                currentSelectMonth = item.Key;

                                isFrist = true;
                            }
                        }
                    }
                    break;
                case CurrentPageClass.Year:
                    // btn1 holds the first year of the page. For example, stepping back from
                    // 2019–2030 with start 2015 gives 2007–2018, with 2007–2014 disabled and 2015
                    // checked.
                    int nYears = int.Parse(btn1.Text);
                    if (nYears > startDate.Year)
                    {
                        btnCurrentDate.Text = (nYears - 12).ToString() + " - " + (nYears - 1).ToString();

                        nYears -= 12;

                        bool isFrist = false;
                        foreach (KeyValuePair<int, GButton> item in dictBtn)
                        {
                            item.Value.Text = nYears.ToString();

                            item.Value.Enabled = nYears >= startDate.Year;

                            nYears++;

                            if (!isFrist && item.Value.Enabled)
                            {
                                dictBtn[currentSelectMonth].Checked = false;
                                item.Value.Checked = true;
                                currentSelectMonth = item.Key;
                                isFrist = true;
                            }
                        }
                    }
                    break;
            } 
        }

        /// <summary>
        /// 2012-08-22
        /// 向右
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRight_Click(object sender, EventArgs e)
        {
            switch (pageClass)
            {
                case CurrentPageClass.Month:
                    int years = int.Parse(btnCurrentDate.Text);
                    if (years < endDate.Year)
                    {
                        btnCurrentDate.Text = (years = years+1).ToString();
                        bool isFrist = false;
                        foreach (KeyValuePair<int, GButton> item in dictBtn)
                        {
                            if (years > startDate.Year && years < endDate.Year)
                            {
                                item.Value.Enabled = true;
                            }
                            else if (years == startDate.Year)
                            {
                                item.Value.Enabled = item.Key >= startDate.Month;
                            }
                            else if (years == endDate.Year)
                            {
                                item.Value.Enabled = item.Key <= endDate.Month;
                            }

                            // The forward arrows check the button just before the first disabled
                            // one. For example, with EndTime 2021-10, moving to 2021 disables
                            // month 11, so month 10 is checked. If nothing is disabled, the
                            // current check stays; if month 1 is the first disabled, nothing is
                            // left checked.
                            if (!isFrist && !item.Value.Enabled)
                            {
                                dictBtn[currentSelectMonth].Checked = false;
                                //修改位置
                                if (item.Key > 1)
                                {
                                    dictBtn[item.Key - 1].Checked = true;
                                    currentSelectMonth = item.Key - 1;
                                }
                                isFrist = true;
                            }
                        }
                    }
                    break;
                case CurrentPageClass.Year:
                    // btn12 holds the last year of the page. For example, stepping forward from
                    // 2019–2030 with end 2035 gives 2031–2042, and 2035 (key 5) is checked.
                    int nYears = int.Parse(btn12.Text);
                    if (nYears < endDate.Year)
                    {
                        btnCurrentDate.Text = (nYears+1).ToString() + " - " + (nYears + 12).ToString();
                        nYears++;

                        bool isFrist = false;
                        foreach (KeyValuePair<int, GButton> item in dictBtn)
                        {
                            item.Value.Text = nYears.ToString();
                            item.Value.Enabled = nYears <= endDate.Year;

                            nYears++;

                            if (!isFrist && !item.Value.Enabled)
                            {
                                dictBtn[currentSelectMonth].Checked = false;
                                if (item.Key > 1)
                                {
                                    dictBtn[item.Key - 1].Checked = true;
                                    currentSelectMonth = item.Key - 1;
                                }
                                isFrist = true;
                            }
                        }
                    }
                    break;
            } 
        }
        #endregion

        #region 按钮 取消 与 确认
        private void btnCancel_Click(object sender, EventArgs e)
        {
            isCancel = true;
            Close();
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // A result can only be built from month mode, because the title must be a single year.
            if (pageClass == CurrentPageClass.Year)
            {
                return;
            }
            isCancel = false;
            Close();
        }

        private void DateSelectForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // FormClosing fires on every close path, so the callback always sees the final
            // isCancel.
            OnResultsSelectedDate(isCancel);
        }

        private void OnResultsSelectedDate(bool isCancel)
        {
            if (OnResultsDate != null)
            {
                if (isCancel)
                {
                    // A cancel reports DateTime.Now, not the date passed in.
                    OnResultsDate(parent, DateTime.Now,true);
                }
                else
                {
                    int year = int.Parse(btnCurrentDate.Text);
                    int month = currentSelectMonth;

                    // Always the first day of the month; the day is never chosen.
                    DateTime result = new DateTime(year, month, 1);

                    OnResultsDate(parent, result, false);
                }
            }
        } 
        #endregion

        #region LocationOnClient  获取 控件 location
        /// <summary>
        /// Adds up the Location offsets along the GControl parent chain, then adds the host form's
        /// Location, giving the control's position relative to where the host form sits.
        /// </summary>
        private Point LocationOnClient(GControl c)
        {
            Point p = new Point(0,0);
            do
            {
                p.Offset(c.Location);

                if (c.Parent is GControl)
                {
                    c = c.Parent as GControl;
                }
                else if(c.Parent is GHostForm) 
                { 
                    p.Offset((c.Parent as GHostForm).Location);
                    break;
                }
            } while (c != null);

            return p;
        }

        #endregion

        #region 语言包支持

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);

            // Only the two captions change; the grid shows numbers only.
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            btnConfirm.Text = ML.GetText("INF_Ask", "Confirm");
        }

        #endregion

        #region 设计器代码

        private System.ComponentModel.IContainer components;
        private GPanel pnlTitle;
        private GPanel pnlBtn;
        private GPanel pnlDate;
        private GButton btnCurrentDate;
        private GButton btnLeft;
        private GButton btnRight;
        private GButton btnCancel;
        private GButton btnConfirm;
        private GButton btn1;
        private GButton btn2;
        private GButton btn3;
        private GButton btn4;
        private GButton btn8;
        private GButton btn7;
        private GButton btn6;
        private GButton btn5;
        private GButton btn12;
        private GButton btn11;
        private GButton btn10;
        private GButton btn9;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a docked title panel, footer and fill grid. All twelve grid buttons share the
        /// click and double-click handlers, and each Tag holds its month number. The "2020" title
        /// is always replaced by InitDate, and the Manual StartPosition keeps the Location set by
        /// the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlTitle = new GPanel();
            this.btnCurrentDate = new GButton();
            this.btnLeft = new GButton();
            this.btnRight = new GButton();
            this.pnlBtn = new GPanel();
            this.btnCancel = new GButton();
            this.btnConfirm = new GButton();
            this.pnlDate = new GPanel();
            this.btn1 = new GButton();
            this.btn2 = new GButton();
            this.btn3 = new GButton();
            this.btn4 = new GButton();
            this.btn8 = new GButton();
            this.btn7 = new GButton();
            this.btn6 = new GButton();
            this.btn5 = new GButton();
            this.btn12 = new GButton();
            this.btn11 = new GButton();
            this.btn10 = new GButton();
            this.btn9 = new GButton();
            this.pnlTitle.SuspendLayout();
            this.pnlBtn.SuspendLayout();
            this.pnlDate.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTitle
            // 
            this.pnlTitle.Dock = DockStyle.Top;
            this.pnlTitle.GControls.Add(this.btnCurrentDate);
            this.pnlTitle.GControls.Add(this.btnLeft);
            this.pnlTitle.GControls.Add(this.btnRight);
            this.pnlTitle.Location = new Point(0, 0);
            this.pnlTitle.MaximumSize = new Size(0, 64);
            this.pnlTitle.MinimumSize = new Size(0, 64);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new Size(280, 64);
            // 
            // btnCurrentDate
            // 
            this.btnCurrentDate.BackgroundSkin = "btnCurrentDate";
            this.btnCurrentDate.Font = new Font("Tahoma", 10.5f, FontStyle.Bold);
            this.btnCurrentDate.Location = new Point(89, 24);
            this.btnCurrentDate.Name = "btnCurrentDate";
            this.btnCurrentDate.Size = new Size(95, 24);
            this.btnCurrentDate.TabIndex = 12;
            this.btnCurrentDate.Text = "2020";
            this.btnCurrentDate.Click += new EventHandler(this.btnCurrentDate_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.BackgroundSkin = "btnDateLeft";
            this.btnLeft.Location = new Point(34, 24);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new Size(24, 24);
            this.btnLeft.TabIndex = 13;
            this.btnLeft.Click += new EventHandler(this.btnLeft_Click);
            // 
            // btnRight
            // 
            this.btnRight.BackgroundSkin = "btnDateRight";
            this.btnRight.Location = new Point(217, 24);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new Size(24, 24);
            this.btnRight.TabIndex = 14;
            this.btnRight.Click += new EventHandler(this.btnRight_Click);
            // 
            // pnlBtn
            // 
            this.pnlBtn.Dock = DockStyle.Bottom;
            this.pnlBtn.GControls.Add(this.btnCancel);
            this.pnlBtn.GControls.Add(this.btnConfirm);
            this.pnlBtn.Location = new Point(0, 210);
            this.pnlBtn.MaximumSize = new Size(0, 54);
            this.pnlBtn.MinimumSize = new Size(0, 54);
            this.pnlBtn.Name = "pnlBtn";
            this.pnlBtn.Size = new Size(280, 54);
            this.pnlBtn.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundSkin = "btnDateCancel";
            this.btnCancel.Font = new Font("Tahoma", 10.5f);
            this.btnCancel.Location = new Point(69, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(65, 32);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.BackgroundSkin = "Feedback_btnSubmit";
            this.btnConfirm.Font = new Font("Tahoma", 10.5f);
            this.btnConfirm.ForeColor = Color.White;
            this.btnConfirm.Location = new Point(140, 3);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new Size(112, 32);
            this.btnConfirm.TabIndex = 16;
            this.btnConfirm.Text = "Confirm";
            this.btnConfirm.Click += new EventHandler(this.btnConfirm_Click);
            // 
            // pnlDate
            // 
            this.pnlDate.Dock = DockStyle.Fill;
            this.pnlDate.GControls.Add(this.btn1);
            this.pnlDate.GControls.Add(this.btn2);
            this.pnlDate.GControls.Add(this.btn3);
            this.pnlDate.GControls.Add(this.btn4);
            this.pnlDate.GControls.Add(this.btn8);
            this.pnlDate.GControls.Add(this.btn7);
            this.pnlDate.GControls.Add(this.btn6);
            this.pnlDate.GControls.Add(this.btn5);
            this.pnlDate.GControls.Add(this.btn12);
            this.pnlDate.GControls.Add(this.btn11);
            this.pnlDate.GControls.Add(this.btn10);
            this.pnlDate.GControls.Add(this.btn9);
            this.pnlDate.Location = new Point(0, 64);
            this.pnlDate.Name = "pnlDate";
            this.pnlDate.Size = new Size(280, 146);
            this.pnlDate.TabIndex = 2;
            // 
            // btn1
            // 
            this.btn1.BackgroundSkin = "btnDateMonth";
            this.btn1.Font = new Font("Tahoma", 9.5f);
            this.btn1.Location = new Point(32, 10);
            this.btn1.Name = "btn1";
            this.btn1.Size = new Size(48, 32);
            this.btn1.Tag = "1";
            this.btn1.Text = "1";
            this.btn1.Click += new EventHandler(this.btnDate_Click);
            this.btn1.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn2
            // 
            this.btn2.BackgroundSkin = "btnDateMonth";
            this.btn2.Font = new Font("Tahoma", 9.5f);
            this.btn2.Location = new Point(86, 10);
            this.btn2.Name = "btn2";
            this.btn2.Size = new Size(48, 32);
            this.btn2.TabIndex = 1;
            this.btn2.Tag = "2";
            this.btn2.Text = "2";
            this.btn2.Click += new EventHandler(this.btnDate_Click);
            this.btn2.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn3
            // 
            this.btn3.BackgroundSkin = "btnDateMonth";
            this.btn3.Font = new Font("Tahoma", 9.5f);
            this.btn3.Location = new Point(140, 10);
            this.btn3.Name = "btn3";
            this.btn3.Size = new Size(48, 32);
            this.btn3.TabIndex = 2;
            this.btn3.Tag = "3";
            this.btn3.Text = "3";
            this.btn3.Click += new EventHandler(this.btnDate_Click);
            this.btn3.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn4
            // 
            this.btn4.BackgroundSkin = "btnDateMonth";
            this.btn4.Font = new Font("Tahoma", 9.5f);
            this.btn4.Location = new Point(194, 10);
            this.btn4.Name = "btn4";
            this.btn4.Size = new Size(48, 32);
            this.btn4.TabIndex = 3;
            this.btn4.Tag = "4";
            this.btn4.Text = "4";
            this.btn4.Click += new EventHandler(this.btnDate_Click);
            this.btn4.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn8
            // 
            this.btn8.BackgroundSkin = "btnDateMonth";
            this.btn8.Font = new Font("Tahoma", 9.5f);
            this.btn8.Location = new Point(194, 51);
            this.btn8.Name = "btn8";
            this.btn8.Size = new Size(48, 32);
            this.btn8.TabIndex = 7;
            this.btn8.Tag = "8";
            this.btn8.Text = "8";
            this.btn8.Click += new EventHandler(this.btnDate_Click);
            this.btn8.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn7
            // 
            this.btn7.BackgroundSkin = "btnDateMonth";
            this.btn7.Font = new Font("Tahoma", 9.5f);
            this.btn7.Location = new Point(140, 51);
            this.btn7.Name = "btn7";
            this.btn7.Size = new Size(48, 32);
            this.btn7.TabIndex = 6;
            this.btn7.Tag = "7";
            this.btn7.Text = "7";
            this.btn7.Click += new EventHandler(this.btnDate_Click);
            this.btn7.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn6
            // 
            this.btn6.BackgroundSkin = "btnDateMonth";
            this.btn6.Font = new Font("Tahoma", 9.5f);
            this.btn6.Location = new Point(86, 51);
            this.btn6.Name = "btn6";
            this.btn6.Size = new Size(48, 32);
            this.btn6.TabIndex = 5;
            this.btn6.Tag = "6";
            this.btn6.Text = "6";
            this.btn6.Click += new EventHandler(this.btnDate_Click);
            this.btn6.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn5
            // 
            this.btn5.BackgroundSkin = "btnDateMonth";
            this.btn5.Font = new Font("Tahoma", 9.5f);
            this.btn5.Location = new Point(32, 51);
            this.btn5.Name = "btn5";
            this.btn5.Size = new Size(48, 32);
            this.btn5.TabIndex = 4;
            this.btn5.Tag = "5";
            this.btn5.Text = "5";
            this.btn5.Click += new EventHandler(this.btnDate_Click);
            this.btn5.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn12
            // 
            this.btn12.BackgroundSkin = "btnDateMonth";
            this.btn12.Font = new Font("Tahoma", 9.5f);
            this.btn12.Location = new Point(194, 92);
            this.btn12.Name = "btn12";
            this.btn12.Size = new Size(48, 32);
            this.btn12.TabIndex = 11;
            this.btn12.Tag = "12";
            this.btn12.Text = "12";
            this.btn12.Click += new EventHandler(this.btnDate_Click);
            this.btn12.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn11
            // 
            this.btn11.BackgroundSkin = "btnDateMonth";
            this.btn11.Font = new Font("Tahoma", 9.5f);
            this.btn11.Location = new Point(140, 92);
            this.btn11.Name = "btn11";
            this.btn11.Size = new Size(48, 32);
            this.btn11.TabIndex = 10;
            this.btn11.Tag = "11";
            this.btn11.Text = "11";
            this.btn11.Click += new EventHandler(this.btnDate_Click);
            this.btn11.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn10
            // 
            this.btn10.BackgroundSkin = "btnDateMonth";
            this.btn10.Font = new Font("Tahoma", 9.5f);
            this.btn10.Location = new Point(86, 92);
            this.btn10.Name = "btn10";
            this.btn10.Size = new Size(48, 32);
            this.btn10.TabIndex = 9;
            this.btn10.Tag = "10";
            this.btn10.Text = "10";
            this.btn10.Click += new EventHandler(this.btnDate_Click);
            this.btn10.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // btn9
            // 
            this.btn9.BackgroundSkin = "btnDateMonth";
            this.btn9.Font = new Font("Tahoma", 9.5f);
            this.btn9.Location = new Point(32, 92);
            this.btn9.Name = "btn9";
            this.btn9.Size = new Size(48, 32);
            this.btn9.TabIndex = 8;
            this.btn9.Tag = "9";
            this.btn9.Text = "9";
            this.btn9.Click += new EventHandler(this.btnDate_Click);
            this.btn9.DoubleClick += new EventHandler(this.btn_MouseDoubleClick);
            // 
            // DateSelectForm
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(280, 264);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.FullSkin = false;
            this.GControls.Add(this.pnlTitle);
            this.GControls.Add(this.pnlBtn);
            this.GControls.Add(this.pnlDate);
            this.Name = "DateSelectForm";
            this.ShowInTaskbar = false;
            this.SkinName = "FormMbox2";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = " ";
            this.FormClosing += new FormClosingEventHandler(this.DateSelectForm_FormClosing);
            this.Load += new EventHandler(this.DateSelectForm_Load);
            this.pnlTitle.ResumeLayout(false);
            this.pnlBtn.ResumeLayout(false);
            this.pnlDate.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
