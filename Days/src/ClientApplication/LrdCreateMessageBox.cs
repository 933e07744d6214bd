/*
 * Maps each LrdCreateMessage value to the caption, title, description, system icon and button set
 * of an LrdMessageBox, then builds and shows that box and returns its DialogResult. The box last
 * built is held in a static field, and it is cleared after Show unless the chosen case turned
 * showTwice off. This means only ErrorBulkImport and CommonOKWithoutClose leave their box
 * reachable through GetWindow. The BulkImport and BulkImportExistImage cases build nothing: they
 * rewrite that retained box in place and return null. The optional string argument carries
 * case-specific input, such as a duplicate-warning flag, a comma-separated pair, or text appended
 * to or used as the description.
 */
namespace Days.ClientApplication
{
    using Days;
    using Days.JalveRio;
    using Days.LrdConstant;
    using Days.Properties;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows;

    public static class LrdCreateMessagebox
    {
        /// <summary>
        /// The box built by the most recent createMessagebox call that created one. It stays set
        /// only when that call ran with showTwice false, and it is null again after every other
        /// call that builds a box. The two bulk-import cases read and update it, so they find
        /// nothing to update unless an earlier retained box is still held.
        /// </summary>
        private static JalveRio.LrdMessageBox mbox;

        /// <summary>
        /// Returns the retained box without creating one, so callers get null whenever the last box
        /// built was cleared after showing, or none was ever built.
        /// </summary>
        public static JalveRio.LrdMessageBox GetWindow()
        {
            return mbox;
        }

        /// <summary>
        /// Returns the box's DialogResult for the cases that build a box, and null for the two
        /// bulk-import update cases. An enum value with no case falls through with every text
        /// empty, the Error icon, an OK button and showTwice true. In that situation an empty box
        /// is still built and shown.
        /// </summary>
        public static bool? createMessagebox(LrdCreateMessage msg, string str = null)
        {
            // Despite the Key suffix, these three locals receive the localized resource texts
            // themselves, which the RemoveAsset cases concatenate directly with line breaks.
            string captionStrKey = string.Empty;
            string titleStrKey = string.Empty;
            string descriptionFormatStrKey = string.Empty;
            System.Drawing.Icon icon = SystemIcons.Error;
            MessageBoxButton yesNo = MessageBoxButton.OK;
            // descriptionKey and imageSource are never changed by any case, so every box is built
            // with these initial values.
            string descriptionKey = string.Empty;
            string imageSource = null;
            // Passed to Show and also decides whether the static field is cleared afterwards. Only
            // ErrorBulkImport and CommonOKWithoutClose set it false.
            bool showTwice = true;
            // Only CommonConfirm turns this off, and it reaches the box through the constructor's
            // last argument.
            bool canCloseButton = true;
            // True only for CommonOKWithoutClose and CommonLoadingWithCancel, which makes
            // LoadingStart run on the new box.
            bool isLoading = false;
            switch (msg)
            {
                case LrdCreateMessage.RemoveAlbumConfirm:
                    captionStrKey = Resources.RES_v03_strConfirm;
                    titleStrKey = Resources.RES_strRemoveAlbum;
                    descriptionFormatStrKey = Resources.RES_strRemoveAlbumDesc;
                    icon = SystemIcons.Question;
                    yesNo = MessageBoxButton.YesNo;
                    break;

                case LrdCreateMessage.RemoveSmartcatalogConfirm:
                    captionStrKey = Resources.RES_v03_strConfirm;
                    titleStrKey = Resources.RES_strRemoveSmartAlbum;
                    descriptionFormatStrKey = Resources.RES_strRemoveSmartAlbumDesc;
                    icon = SystemIcons.Question;
                    yesNo = MessageBoxButton.YesNo;
                    break;

                case LrdCreateMessage.EjectError:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_v03_strEjectFail;
                    descriptionFormatStrKey = Resources.RES_v03_strEjectFailDesc;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.RemoveAssetConfirm:
                    {
                        string warningDel = null;
                        // The match is exact and case-sensitive. Any other value, including null,
                        // keeps the Question icon and adds no duplicate-warning line.
                        if (str == "needWarningDup")
                        {
                            warningDel = Resources.RES_v07_strWarningDeleteDup;
                            icon = SystemIcons.Exclamation;
                        }
                        else
                        {
                            icon = SystemIcons.Question;
                        }
                        captionStrKey = Resources.RES_strWarning;
                        titleStrKey = Resources.RES_strRemoveFile;
                        // The description is assembled line by line. With the flag it reads
                        // RES_strRemoveFileDesc, a newline, RES_v07_strWarningDeleteDup, a
                        // newline, then RES_strRemoveFileDesc2. Without the flag the middle line
                        // is skipped.
                        descriptionFormatStrKey = Resources.RES_strRemoveFileDesc + Environment.NewLine;

                        if (!String.IsNullOrEmpty(warningDel))
                            descriptionFormatStrKey += warningDel + Environment.NewLine;

                        descriptionFormatStrKey += Resources.RES_strRemoveFileDesc2;
                        yesNo = MessageBoxButton.YesNo;
                        break;
                    }

                case LrdCreateMessage.ImportNoSelectWarning:
                    captionStrKey = Resources.RES_strApplication;
                    titleStrKey = Resources.RES_strWarning;
                    descriptionFormatStrKey = Resources.RES_v02_strWaringNoImportItem;
                    icon = SystemIcons.Information;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.SaveSmartSearchNoNameWarning:
                    captionStrKey = Resources.RES_strWarning;
                    titleStrKey = Resources.RES_v02_strWaringSmartName;
                    descriptionFormatStrKey = Resources.RES_v02_strWaringSmartNameDesc;
                    icon = SystemIcons.Information;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.CopyRegInformation:
                    captionStrKey = Resources.RES_strWarning;
                    titleStrKey = Resources.RES_v03_strCopyandReg;
                    descriptionFormatStrKey = Resources.RES_v03_strImportAndRegister_warningDialog;
                    icon = SystemIcons.Information;
                    yesNo = MessageBoxButton.YesNo;
                    break;

                case LrdCreateMessage.RegisterError:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_v03_strCannotReg;
                    descriptionFormatStrKey = Resources.RES_v03_strCannotRegDesc;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.FcpxmlSaveError:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strError;
                    descriptionFormatStrKey = Resources.RES_v03_strSaveError;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.WindowInitError:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strErrorMainWindowInit;
                    descriptionFormatStrKey = Resources.RES_strErrorMainWindowInitDesc;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.CreateAccountIsNoSupportFileInforamtion:
                    captionStrKey = Resources.RES_strApplication;
                    titleStrKey = Resources.RES_strError;
                    descriptionFormatStrKey = Resources.RES_v03_strWarningCreateAccount;
                    icon = SystemIcons.Information;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.SameAccountWarning:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strWaring_addaccounttile;
                    descriptionFormatStrKey = Resources.RES_strWarning_addaccount;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.BulkImport:
                    {
                        // Updates the box retained by an earlier call, rather than a new one, and
                        // ends its loading state. If nothing is retained the call does nothing at
                        // all.
                        if (mbox != null)
                        {
                            mbox.SetCaption(Resources.RES_v03_strConfirm);
                            mbox.SetTitle(Resources.RES_v03_strBulkImportStart);
                            mbox.SetDescription(Resources.RES_v03_strBulkImportComfirm);
                            mbox.SetOkButtonText(Resources.RES_v03_strStart);
                            mbox.LoadingEnd();
                        }
                        // Returning here skips construction and Show, so the static field keeps
                        // the same box and the caller gets null rather than a dialog result.
                        return null;
                    }
                case LrdCreateMessage.BulkImportExistImage:
                    {
                        // Same update as BulkImport except for the description text, which names
                        // the existing-image situation.
                        if (mbox != null)
                        {
                            mbox.SetCaption(Resources.RES_v03_strConfirm);
                            mbox.SetTitle(Resources.RES_v03_strBulkImportStart);
                            mbox.SetDescription(Resources.RES_v03_strBulkImportExistDesc);
                            mbox.SetOkButtonText(Resources.RES_v03_strStart);
                            mbox.LoadingEnd();
                        }
                        return null;
                    }

                case LrdCreateMessage.CancelBulkImport:
                    captionStrKey = Resources.RES_v03_strConfirm;
                    titleStrKey = Resources.RES_v03_strCancelBulkImportCaption;
                    descriptionFormatStrKey = Resources.RES_v03_strCancelBulkImportDesc;
                    icon = SystemIcons.Question;
                    yesNo = MessageBoxButton.YesNo;
                    break;

                case LrdCreateMessage.ErrorBulkImport:
                    {
                        // Requires a non-null str, since Split is called on it directly. For
                        // example, "a,b" splits into two parts that fill the format's two
                        // placeholders.
                        string[] stringDate = str.Split(',');
                        captionStrKey = Resources.RES_strError;
                        titleStrKey = Resources.RES_v03_strFailBulkImportCaption;
                        // When the split does not yield exactly two parts, such as "a" or "a,b,c",
                        // the description stays empty and the box shows only caption and title.
                        if (stringDate.Count() == 2)
                        {
                            descriptionFormatStrKey = string.Format(Resources.RES_v03_strFailBulkImportCaptionDesc, stringDate[0], stringDate[1]);
                        }
                        icon = SystemIcons.Error;
                        yesNo = MessageBoxButton.OK;
                        // With showTwice false this box stays in the static field after Show, so a
                        // later BulkImport or BulkImportExistImage call can find and update it.
                        showTwice = false;
                        break;
                    }

                case LrdCreateMessage.CommonConfirm:
                    captionStrKey = Resources.RES_v03_strConfirm;
                    titleStrKey = Resources.RES_v03_strConfirming;
                    descriptionFormatStrKey = Resources.RES_v03_strConfirmingDesc;
                    icon = SystemIcons.Information;
                    yesNo = MessageBoxButton.YesNo;
                    // Passes false as the constructor's final argument, which is the only
                    // difference in setup from CommonOKWithoutClose apart from the buttons.
                    canCloseButton = false;
                    break;

                // Same flag handling as RemoveAssetConfirm, but the description begins with the
                // bulk-imported notice on its own line before the usual removal text.
                case LrdCreateMessage.RemoveAssetConfirm_Imported:
                    {
                        string warningDel = null;
                        if (str == "needWarningDup")
                        {
                            warningDel = Resources.RES_v07_strWarningDeleteDup;
                            icon = SystemIcons.Exclamation;
                        }
                        else
                        {
                            icon = SystemIcons.Question;
                        }
                        captionStrKey = Resources.RES_strWarning;
                        titleStrKey = Resources.RES_strRemoveFile;
                        descriptionFormatStrKey = Resources.RES_v03_strIsExistBulkImportedFile + Environment.NewLine + Resources.RES_strRemoveFileDesc + Environment.NewLine;

                        if (!String.IsNullOrEmpty(warningDel))
                            descriptionFormatStrKey += warningDel + Environment.NewLine;

                        descriptionFormatStrKey += Resources.RES_strRemoveFileDesc2;
                        yesNo = MessageBoxButton.YesNo;
                        break;
                    }

                // Unlike the Imported variant, this description omits RES_strRemoveFileDesc,
                // leaving the bulk-imported notice, the optional duplicate warning and
                // RES_strRemoveFileDesc2.
                case LrdCreateMessage.RemoveAssetConfirm_ImportedandFavorite:
                    {
                        string warningDel = null;
                        if (str == "needWarningDup")
                        {
                            warningDel = Resources.RES_v07_strWarningDeleteDup;
                            icon = SystemIcons.Exclamation;
                        }
                        else
                        {
                            icon = SystemIcons.Question;
                        }
                        captionStrKey = Resources.RES_strWarning;
                        titleStrKey = Resources.RES_strRemoveFile;
                        descriptionFormatStrKey = Resources.RES_v03_strIsExistBulkImportedFile + Environment.NewLine;

                        if (!String.IsNullOrEmpty(warningDel))
                            descriptionFormatStrKey += warningDel + Environment.NewLine;

                        descriptionFormatStrKey += Resources.RES_strRemoveFileDesc2;
                        yesNo = MessageBoxButton.YesNo;
                        break;
                    }
                // Starts in the loading state and, because showTwice is false, remains in the
                // static field after Show. This is the box the bulk-import update cases can later
                // rewrite and call LoadingEnd on.
                case LrdCreateMessage.CommonOKWithoutClose:
                    captionStrKey = Resources.RES_v03_strConfirm;
                    titleStrKey = Resources.RES_v03_strConfirming;
                    descriptionFormatStrKey = Resources.RES_v03_strConfirmingDesc;
                    icon = SystemIcons.Information;
                    yesNo = MessageBoxButton.OK;
                    showTwice = false;
                    isLoading = true;
                    break;

                // Also starts in the loading state, but keeps showTwice true, so its box is
                // cleared after Show and the bulk-import cases cannot reach it.
                case LrdCreateMessage.CommonLoadingWithCancel:
                    captionStrKey = Resources.RES_v03_strConfirm;
                    titleStrKey = Resources.RES_v03_strConfirming;
                    descriptionFormatStrKey = Resources.RES_v03_strConfirmingDesc;
                    icon = SystemIcons.Information;
                    yesNo = MessageBoxButton.OKCancel;
                    isLoading = true;
                    break;

                case LrdCreateMessage.ErrorBulkImportDelete:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_v03_strErrorDeleteBulkImport;
                    // str is appended after a newline and " :". A null str adds nothing because C#
                    // string concatenation treats null as empty.
                    descriptionFormatStrKey = Resources.RES_v03_strErrorDeleteBulkImportDesc + Environment.NewLine + " :" + str;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.ErrorDeleteFiles:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_v03_strErrorDeleteBulkImport;
                    descriptionFormatStrKey = Resources.RES_v03_strErrorDeleteFileDesc;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.ConfirmEndBrowser:
                    captionStrKey = Resources.RES_v03_strConfirm;
                    titleStrKey = Resources.RES_v03_strConfirm;
                    // str is inserted on its own line between the executing notice and the exit
                    // warning, for example a newline, then " :", then the value of str, then
                    // another newline.
                    descriptionFormatStrKey = Resources.RES_v04_strExecuting + Environment.NewLine + " :" + str + Environment.NewLine + Resources.RES_v04_strWarningExitProgram;
                    icon = SystemIcons.Question;
                    yesNo = MessageBoxButton.YesNo;
                    break;

                case LrdCreateMessage.ConfirmConsistency:
                    captionStrKey = Resources.RES_strWarning;
                    titleStrKey = Resources.RES_strWarning;
                    descriptionFormatStrKey = Resources.RES_v05_strWarningConsistency;
                    icon = SystemIcons.Warning;
                    yesNo = MessageBoxButton.YesNo;
                    break;

                case LrdCreateMessage.Warning:
                    captionStrKey = Resources.RES_strWarning;
                    titleStrKey = Resources.RES_strWarning;
                    // The caller's text becomes the whole description. A null str therefore gives
                    // the box a null description, unlike the empty string used elsewhere.
                    descriptionFormatStrKey = str;
                    icon = SystemIcons.Warning;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.ErrorSetCustomTag:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strError;
                    // As with Warning, the description is exactly the caller's str, only with
                    // error caption, title and icon.
                    descriptionFormatStrKey = str;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.ErrorCreateSequenceNotSameSize:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strError;
                    descriptionFormatStrKey = Resources.RES_v07_strErrorNeedSameFrameSize;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.ErrorCreateSequenceIncludeVideo:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strError;
                    descriptionFormatStrKey = Resources.RES_v07_strErrorIncludeVideo;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                // The outcome of a sequence that CreateSequence could not make (LrdMenuCommand.setSequecneEnd).
                case LrdCreateMessage.REGISTERSEQUENCE_SMALL:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strError;
                    descriptionFormatStrKey = Resources.RES_v07_strErrorSequenceSmall;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.REGISTERSEQUENCE_LARGE:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strError;
                    descriptionFormatStrKey = Resources.RES_v07_strErrorSequenceLarge;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.ErrorNotSupportVideoUpload:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strError;
                    descriptionFormatStrKey = Resources.RES_v07_strCannotUploadFromat;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.UsingEXIFGEOData:
                    captionStrKey = Resources.RES_strWarning;
                    titleStrKey = Resources.RES_strWarning;
                    descriptionFormatStrKey = Resources.RES_v07_strUsingGeoDataInExif;
                    icon = SystemIcons.Warning;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.GPXDataDelete:
                    captionStrKey = Resources.RES_strApplication;
                    titleStrKey = Resources.RES_v07_strDletedGpxInfo;
                    // This is the one case with no description text, leaving the title alone to
                    // carry the message.
                    descriptionFormatStrKey = "";
                    icon = SystemIcons.Information;
                    yesNo = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.ErrorSameTag:
                    captionStrKey = Resources.RES_strError;
                    titleStrKey = Resources.RES_strTags;
                    descriptionFormatStrKey = Resources.RES_v07_strThereSameNameTag;
                    icon = SystemIcons.Error;
                    yesNo = MessageBoxButton.OK;
                    break;

                // Always shows the duplicate warning and Exclamation icon without checking str,
                // and leaves out RES_strRemoveFileDesc.
                case LrdCreateMessage.RemoveAssetConfirm_Duplicate:
                    captionStrKey = Resources.RES_strWarning;
                    titleStrKey = Resources.RES_strRemoveFile;
                    descriptionFormatStrKey = Resources.RES_v07_strWarningDeleteDup + Environment.NewLine + Resources.RES_strRemoveFileDesc2;
                    icon = SystemIcons.Exclamation;
                    yesNo = MessageBoxButton.YesNo;
                    break;
            }

            // Every case that reaches here builds a new box and overwrites the static field, so
            // any box retained by an earlier call is no longer referenced from here.
            mbox = new LrdMessageBox(captionStrKey, titleStrKey, descriptionFormatStrKey, icon, yesNo, descriptionKey, Resources.Culture, (List<string>)null, imageSource, canCloseButton);
            if (isLoading)
            {
                // Loading begins before the Show below, so a modal box shows it too; applied only to
                // the two loading cases.
                mbox.LoadingStart();
            }
            // The showTwice value chosen above is handed to Show unchanged, and Resources.Culture
            // was passed to the constructor so the box uses the current resource culture.
            mbox.Show(showTwice);
            // The result is read before the field is cleared, so it comes from the box just shown
            // in either branch.
            bool? ret = mbox.DialogResult;
            // Clearing here keeps GetWindow and the bulk-import cases from reaching boxes whose
            // cases left showTwice true.
            if (showTwice)
            {
                mbox = null;
            }

            // This is null whenever the box's DialogResult was not set by the time Show returned.
            return ret;
        }
    }
}
