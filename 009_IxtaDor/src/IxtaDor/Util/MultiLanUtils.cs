/*
 * Holds the user-facing strings for ringtone making, adding, deleting and loading camera photos,
 * app authorization, multi-add and deletion progress as static readonly fields. Each field is set
 * once, in declaration order, when the class is first initialized, from ML.GetText called with a
 * text key and a default string. No field is reassigned afterwards. Several defaults are composite
 * format strings or contain markup, so callers must format or render them accordingly.
 */
using WUL.Localization;

namespace IxtaDor.Util
{
    public class MultiLanUtils
    {
        #region RingtoneMaker

        /// <summary>
        /// Only the key passed to ML.GetText ties a field to its text, so renaming a field doesn't
        /// change which text it gets, while changing a key does.
        /// </summary>
        public static readonly string RingtoneCategory = ML.GetText("INF_TonesCategory", "Ringtone");
        public static readonly string RingtoneMakerTrialStr = ML.GetText("INF_RingtoneMakerTrial",
            "You can not save ringtone to PC or your Phone. Buy license to remove the limitations.");
        public static readonly string UnsupportFormatTip = ML.GetText("TGS_RT_UnsupportFmtTip", "该音乐格式不支持编辑成铃声");
        public static readonly string ExportMusicToPCFailed = ML.GetText("TGS_RT_ExportMusic2PCFialed", "从设备导出音乐失败。");
        public static readonly string RingtoneMakerTitle =ML.GetText("TGS_RingtoneMaker", "Ringtone Maker");
        public static readonly string RingtoneMakerDescription = ML.GetText("TGS_RingtoneMakerDes", "Make ringtone for device");
        public static readonly string ConnectDevFirstTip = ML.GetText("INF_DeviceNotDetected",
            "Please connect your device before you open the Ringtone Maker again!");
        public static readonly string iPodUnsupportRingtoneStr =ML.GetText("TGS_iPodUnsupportRingtone", "Sorry, Ringtone can't be saved to iPod.");
        public static readonly string SelectFileStr = ML.GetText("TGS_RT_SelectFileTip", "Plase select file ...");
        public static readonly string LoadWaveformFailedStr = ML.GetText("TGS_LoadWaveformFailed", "Load Waveform failed, please select other songs to retry.");
        public static readonly string InvalidMusicFileStr = ML.GetText("TGS_RT_InvalidFile", "Invalid music file, please select other songs to retry.");
        public static readonly string PlayStr = ML.GetText("TGS_RT_Play", "Play");
        public static readonly string PauseStr = ML.GetText("TGS_RT_Pause", "Pause");
        public static readonly string SavingRingtoneStr = ML.GetText("TGS_RT_SavingRingtone", "Saving ringtone...");
        public static readonly string SaveRingtoneSuccesStr = ML.GetText("TGS_RT_SaveRingtoneSuccess", "Save ringtone successfully!");
        public static readonly string SaveRingtoneFailedStr = ML.GetText("TGS_RT_SaveRingtoneFailed", "Sorry, Save ringtone failed!");
        /// <summary>
        /// The default has one {0} placeholder, so callers must pass it through string.Format with
        /// one argument. For example, "Phone" gives "Phone's Music Files".
        /// </summary>
        public static readonly string SelectAudioFormTitle = ML.GetText("TGS_RT_SelectFormTitle", "{0}'s Music Files");
        public static readonly string SelectButtonText = ML.GetText("TGS_RT_SelectButtonText", "Select");
        public static readonly string RingtoneTrialDes = ML.GetText("TGS_RT_RingtoneTrial", "Make ringtone from your music");
        public static readonly string FreeText = ML.GetText("TGS_SpaceFree", "Free");

        #endregion
        #region add camera photo

        /// <summary>
        /// The three Confirm strings below are yes/no prompts shown before aborting the add, delete
        /// or load of camera photos.
        /// </summary>
        public static readonly string ConfirmCancelDeleteCameraStr = ML.GetText("INF_CancelDeletePhoto2Camera", "确认取消删除Camera中的照片？");
        public static readonly string ConfirmCancelAddCameraStr = ML.GetText("INF_CancelAddPhoto2Camera", "确认取消添加图片到Camera？");
        public static readonly string ConfirmCancelSimilarCameraStr = ML.GetText("INF_CancelSimilarPhoto2Camera", "Dr.Fone 正在从您的设备加载照片，你确定要取消？");
        public static readonly string DeleteAllFailedByOldWayStr = ML.GetText("INF_DeleteAllFailedByOldWay", "图片全部删除失败，尝试利用IxtaDor App进行删除！");
        /// <summary>
        /// This default takes two arguments: {0} is the number of photos deleted and {1} the number
        /// that failed. For example, 8 and 2 fill both counts.
        /// </summary>
        public static readonly string DeletePartFailedByOldWayStr = ML.GetText("INF_DeletePartFailedByOldWay", "照片删除成功{0}张，失败{1}张，尝试利用IxtaDor App进行删除！");
        public static readonly string DeleteAllFailedByOldWayStr1 = ML.GetText("INF_DeleteAllFailedByOldWay1", "图片全部删除失败！");
        /// <summary>
        /// Follows the same two-argument pattern as DeletePartFailedByOldWayStr, without the
        /// suggestion to retry another way.
        /// </summary>
        public static readonly string DeletePartFailedByOldWayStr1 = ML.GetText("INF_DeletePartFailedByOldWay1", "照片删除成功{0}张，失败{1}张！");
        public static readonly string GuideFormAddTitle = ML.GetText("TGS_GuideFormAddTitle", "Add photo to Camera");
        public static readonly string GuideFormDeleteTitle = ML.GetText("TGS_GuideFormDeleteTitle", "Delete Camera Photo");
        public static readonly string GuideFormSimilarTitle = ML.GetText("TGS_GuideFormSimilarTitle", "Load Camera Photo");
        /// <summary>
        /// The default contains inline font markup and escaped quotes. It must go to a control that
        /// renders that markup, or the tags will show as text.
        /// </summary>
        public static readonly string InstallAppPageAddTitle = ML.GetText("TGS_InstallAppPage_AddTitle", "If you want to transfer photo to Camera Roll on your phone which allow you to delete those photos directly on iDevice, <font color='#555555'>you should click \"Install\" button below and install IxtaDor app on your iDevice.</font>");
        /// <summary>
        /// The default wraps the photo library wording in an &lt;a&gt; element, which only works in
        /// a control that renders it.
        /// </summary>
        public static readonly string InstallAppPageAddDescrption = ML.GetText("TGS_InstallAppPage_AddIntroduce", "Or if you only need to import photo to iDevice, you can click <a>Photo library</a>, then add photos. Photos imported this way can't be deleted directly on iDevice due to the limitations from Apple.");
        /// <summary>
        /// Like the add-page title, this default relies on the font markup being rendered.
        /// </summary>
        public static readonly string InstallAppPageDeleteTitle = ML.GetText("TGS_InstallAppPage_DeleteTitle", "Due to limitations from Apple, <font color='#555555'>you should click \"Install\" button and install IxtaDor app on your iDevice</font>, then deleted phtotos deleted failed。");
        #endregion
        #region IxtaDor

        /// <summary>
        /// Takes one argument, which is placed inside quotes. For example, "Camera" gives Choose
        /// "Camera".
        /// </summary>
        public static readonly string ChooseWhichStr = ML.GetText("INF_TGS_ChooseWhich", "Choose \"{0}\"");
        #endregion
        #region add video
        public static readonly string InvalidVideoFileStr = ML.GetText("TGS_InvalidVideoFile", "Invalid video file, please select other files to retry.");
        #endregion
        #region Frmautho
        public static readonly string AuthorizeAppTitle = ML.GetText("TGS_AuthorizeAppTitle", "Please follow the steps below to authorize IxtaDor app.");
        #endregion

        #region multi add
        /// <summary>
        /// {0} takes the count of failed photos. For example, 3 gives "3 photo(s) add fail!".
        /// </summary>
        public static readonly string AddPhotoFailedStr = ML.GetText("INF_FailedtoAddFile", "{0} photo(s) add fail!");
        #endregion

        #region WhenAdd
        public static readonly string PleaseRetryStr = ML.GetText("TGS_FailedRetryAgain", "Please try again!");
        #endregion
        #region KeepAppRunning

        /// <summary>
        /// The \n in these defaults splits each tip into a heading line and a body line when it is
        /// displayed.
        /// </summary>
        public static readonly string KeepAppRunningWhenAddingStr = ML.GetText("TGS_KeepAppRunningWhenAdding", "Tips:\nWhile you add photo(s) to Camera Roll, please keep IxtaDor App open. Otherwise it may cut off the photo import!");
        public static readonly string KeepAppRunningWhenDeletingStr = ML.GetText("TGS_KeepAppRunningWhenDeleting", "Tips:\nWhile you delete camera photo(s), please keep IxtaDor App open. Otherwise it may cut off the photo delete!");
        public static readonly string KeepAppRunningWhenSimilaringStr = ML.GetText("TGS_KeepAppRunningWhenSimilaringStr", "Note:\nTo load photos to Camera Roll successfully, please keep Dr.Fone app open during the process.");

        #endregion
        #region Delete

        /// <summary>
        /// Used while deletion is in progress.
        /// </summary>
        public static readonly string WaitDeletingStr = ML.GetText("TGS_WaitDeleting", "Deleting, Please wait...");
        #endregion
    }
}
