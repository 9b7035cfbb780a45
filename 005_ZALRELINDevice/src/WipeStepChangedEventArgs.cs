namespace ZALRELIN.Device
{
    /// <summary>
    /// 清除隐私改变通知
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">事件参数</param>
    public delegate void WipeStepChangedEventHandler(object sender, WipeStepChangedEventArgs e);

    /// <summary>
    /// 清除隐私通知事件参数
    /// </summary>
    public class WipeStepChangedEventArgs
    {
        /// <summary>
        /// Both steps are fixed at construction and have no setters, so every handler sees the same
        /// OldStep to Step transition.
        /// </summary>
        private WipeStep step;
        private WipeStep oldStep;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="oldStep">原来的隐私项</param>
        /// <param name="step">现在的隐私项</param>
        public WipeStepChangedEventArgs(WipeStep oldStep, WipeStep step) {
            this.oldStep = oldStep;
            this.step = step;
        }

        /// <summary>
        /// 用户改变后原来的项
        /// </summary>
        public WipeStep OldStep
        {
            get { return oldStep; }
        }

        /// <summary>
        /// 用户当前正在清除的项
        /// </summary>
        public WipeStep Step
        {
            get { return step; }
        }
    }
}
