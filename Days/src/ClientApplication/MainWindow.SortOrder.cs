/*
 * Keeps the window's sort order in step with its sort menu, and turns dropped folders or asset ids
 * into register, copy or favorite operations. Each column has a pair of order values, a plain one
 * and an ORDER_USER_ one. CheckOrderParameter(column, ...) ticks that column's menu item, flips
 * Order within the pair, can copy the result into PreOrder, and can then clear the preview and
 * rebuild the thumbnail view. The parameterless overload rebuilds Order from PreOrder or from the
 * side-bar mode, then defers to the column overload without a refresh. GetNumberFromID and
 * CheckIDFromNumber convert between order values and numbers, and the drop handlers queue
 * LrddbRegisterNode commands on oTask or pass asset ids on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.ServiceModel;
using System.Drawing.Imaging;
using System.Security.Cryptography;


using Days.LrdConstant;



using Days.QueuedCommand;

using Days.LrdImageItem;
using static Days.JalveRio.FolderTreeViewModel;
using System.Windows.Controls.Primitives;

using System.Runtime.CompilerServices;


namespace Days.ClientApplication
{
    public partial class MainWindow : System.Windows.Window, System.IDisposable
    {
        /// <summary>
        /// Maps an order setting to a number. The plain values give 1 to 25, and each ORDER_USER_
        /// value gives its plain partner's number plus 268435456, so ORDER_DATE yields 1 and
        /// ORDER_USER_DATE yields 268435457. The numbering follows its own assignment, for example
        /// ORDER_PATH is 8 and ORDER_SIZE is 9. CheckIDFromNumber reads back the same 1 to 25
        /// assignment, so the two methods must change together.
        /// </summary>
        private Int32 GetNumberFromID(LrdConstant.LrdAssetOrderSetting _order)
        {
            // Each value is tested once along this chain. Adding an order value means adding it
            // here, adding a string case in CheckIDFromNumber and adding a branch in both
            // CheckOrderParameter overloads; otherwise it falls through to the final return.
            if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DATE)
                return 268435457;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_DATE)
                return 1;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_COMMENT)
                return 2;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_COMMENT)
                return 268435458;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_CREATOR)
                return 268435459;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_CREATOR)
                return 3;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_DURATION)
                return 4;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DURATION)
                return 268435460;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_EXT)
                return 5;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_EXT)
                return 268435461;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_FAVORITE)
                return 6;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FAVORITE)
                return 268435462;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_FILENAME)
                return 7;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILENAME)
                return 268435463;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_SIZE)
                return 9;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_SIZE)
                return 268435465;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_PATH)
                return 8;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_PATH)
                return 268435464;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_SIZE)
                return 10;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_SIZE)
                return 268435466;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_MAKER)
                return 11;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_MAKER)
                return 268435467;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_MODEL)
                return 12;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_MODEL)
                return 268435468;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_REG_DATE)
                return 13;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_REG_DATE)
                return 268435469;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETE_DATE)
                return 268435470;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_DELETE_DATE)
                return 14;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_FILE_TYPE)
                return 15;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILE_TYPE)
                return 268435471;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_GPS)
                return 16;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_GPS)
                return 268435472;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_RATE)
                return 17;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_RATE)
                return 268435473;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_IDATE)
                return 18;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_IDATE)
                return 268435474;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_INAME)
                return 19;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_INAME)
                return 268435475;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_DELETED_DATE)
                return 20;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETED_DATE)
                return 268435476;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_SAMPLING)
                return 21;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_SAMPLING)
                return 268435477;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_CHANNELS)
                return 22;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_CHANNELS)
                return 268435478;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_TC_START)
                return 23;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_TC_START)
                return 268435479;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_DUPGROUPID)
                return 24;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DUPGROUPID)
                return 268435480;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_HIDDEN_CLIP)
                return 268435481;
            else if (_order == LrdConstant.LrdAssetOrderSetting.ORDER_HIDDEN_CLIP)
                return 25;
            // ORDER_NONE, ORDER_DEFAULT, the in-house orders and any value not listed above all
            // land here. They yield 1, the same number as ORDER_DATE, so a caller cannot tell them
            // apart from it.
            return 1;
        }

        /// <summary>
        /// Reverses GetNumberFromID for the plain values only. The strings "1" to "25" give the
        /// matching detail column and its plain order, for example "8" gives FilePath with
        /// ORDER_PATH. Matching is exact string equality, so " 8", "08", null or the large numbers
        /// GetNumberFromID returns for ORDER_USER_ values all fall through to the defaults.
        /// </summary>
        private Tuple<LrdConstant.LrdDetailColumnID, LrdConstant.LrdAssetOrderSetting> CheckIDFromNumber(string s)
        {
            // This is the default column when no string matches. Because "1" also yields
            // TakenDate, a miss shows only in the order half of the tuple.
            LrdConstant.LrdDetailColumnID _c = LrdConstant.LrdDetailColumnID.TakenDate;
            // ORDER_NONE survives only when no branch matches; every matching branch replaces both
            // values.
            LrdConstant.LrdAssetOrderSetting _o = LrdConstant.LrdAssetOrderSetting.ORDER_NONE;
            // Each branch compares against a literal, so these strings must stay in step with the
            // numbers GetNumberFromID returns for the plain orders.
            if (s == "1")
            {
                _c = LrdConstant.LrdDetailColumnID.TakenDate;
                // "1" differs from a miss only here, ORDER_DATE instead of ORDER_NONE.
                _o = LrdConstant.LrdAssetOrderSetting.ORDER_DATE;
            }
            else if (s == "2") { _c = LrdConstant.LrdDetailColumnID.Comment; _o = LrdConstant.LrdAssetOrderSetting.ORDER_COMMENT; }
            else if (s == "3") { _c = LrdConstant.LrdDetailColumnID.Creator; _o = LrdConstant.LrdAssetOrderSetting.ORDER_CREATOR; }
            else if (s == "4") { _c = LrdConstant.LrdDetailColumnID.Duration; _o = LrdConstant.LrdAssetOrderSetting.ORDER_DURATION; }
            else if (s == "5") { _c = LrdConstant.LrdDetailColumnID.Extension; _o = LrdConstant.LrdAssetOrderSetting.ORDER_EXT; }
            else if (s == "6") { _c = LrdConstant.LrdDetailColumnID.Favorite; _o = LrdConstant.LrdAssetOrderSetting.ORDER_FAVORITE; }
            else if (s == "7") { _c = LrdConstant.LrdDetailColumnID.FileName; _o = LrdConstant.LrdAssetOrderSetting.ORDER_FILENAME; }
            else if (s == "8") { _c = LrdConstant.LrdDetailColumnID.FilePath; _o = LrdConstant.LrdAssetOrderSetting.ORDER_PATH; }
            else if (s == "9") { _c = LrdConstant.LrdDetailColumnID.FileSize; _o = LrdConstant.LrdAssetOrderSetting.ORDER_SIZE; }
            else if (s == "10") { _c = LrdConstant.LrdDetailColumnID.FrameSize; _o = LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_SIZE; }
            else if (s == "11") { _c = LrdConstant.LrdDetailColumnID.Maker; _o = LrdConstant.LrdAssetOrderSetting.ORDER_MAKER; }
            else if (s == "12") { _c = LrdConstant.LrdDetailColumnID.Model; _o = LrdConstant.LrdAssetOrderSetting.ORDER_MODEL; }
            else if (s == "13") { _c = LrdConstant.LrdDetailColumnID.RegsisterDate; _o = LrdConstant.LrdAssetOrderSetting.ORDER_REG_DATE; }
            else if (s == "14") { _c = LrdConstant.LrdDetailColumnID.RemovedDate; _o = LrdConstant.LrdAssetOrderSetting.ORDER_DELETE_DATE; }
            else if (s == "15") { _c = LrdConstant.LrdDetailColumnID.FileType; _o = LrdConstant.LrdAssetOrderSetting.ORDER_FILE_TYPE; }
            else if (s == "16") { _c = LrdConstant.LrdDetailColumnID.gps; _o = LrdConstant.LrdAssetOrderSetting.ORDER_GPS; }
            else if (s == "17") { _c = LrdConstant.LrdDetailColumnID.FrameRate; _o = LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_RATE; }
            else if (s == "18") { _c = LrdConstant.LrdDetailColumnID.ImportedDate; _o = LrdConstant.LrdAssetOrderSetting.ORDER_IDATE; }
            else if (s == "19") { _c = LrdConstant.LrdDetailColumnID.ImportedName; _o = LrdConstant.LrdAssetOrderSetting.ORDER_INAME; }
            else if (s == "20") { _c = LrdConstant.LrdDetailColumnID.DeletedDate; _o = LrdConstant.LrdAssetOrderSetting.ORDER_DELETED_DATE; }
            else if (s == "21") { _c = LrdConstant.LrdDetailColumnID.SamplingRate; _o = LrdConstant.LrdAssetOrderSetting.ORDER_SAMPLING; }
            else if (s == "22") { _c = LrdConstant.LrdDetailColumnID.Channel; _o = LrdConstant.LrdAssetOrderSetting.ORDER_CHANNELS; }
            else if (s == "23") { _c = LrdConstant.LrdDetailColumnID.StartTimecode; _o = LrdConstant.LrdAssetOrderSetting.ORDER_TC_START; }
            else if (s == "24") { _c = LrdConstant.LrdDetailColumnID.DupGroupID; _o = LrdConstant.LrdAssetOrderSetting.ORDER_DUPGROUPID; }
            else if (s == "25") { _c = LrdConstant.LrdDetailColumnID.HiddenClip; _o = LrdConstant.LrdAssetOrderSetting.ORDER_HIDDEN_CLIP; }
            // Item1 is the column and Item2 the order. A non-null tuple is returned even on a
            // miss.
            return new Tuple<LrdConstant.LrdDetailColumnID, LrdConstant.LrdAssetOrderSetting>(_c, _o);
        }

        /// <summary>
        /// Makes param the active sort column. It ticks that column's menu item through
        /// SetCheckMark and flips Order inside the column's pair. If Order already holds the
        /// ORDER_USER_ value, or bAscending is true, Order becomes the plain value; otherwise it
        /// becomes the ORDER_USER_ value. Starting from ORDER_DATE, one call with FileName gives
        /// ORDER_USER_FILENAME and a second gives ORDER_FILENAME. A param that matches no branch
        /// leaves the tick and Order unchanged but still reaches the PreOrder and refresh steps.
        /// </summary>
        private void CheckOrderParameter(LrdConstant.LrdDetailColumnID param, Boolean update = true, Boolean bAscending = false)
        {
            // From any order belonging to another column, the first call lands on the ORDER_USER_
            // value, because only an exact match with this column's ORDER_USER_ value selects the
            // plain one.
            if (param == LrdConstant.LrdDetailColumnID.TakenDate)
            {
                // SetCheckMark receives this column's menu item. Every branch below follows the
                // same pattern with its own item and pair, so adding a column means adding one
                // more branch of this shape.
                SetCheckMark(this.SortTokenDate);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DATE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_DATE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DATE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.RegsisterDate)
            {
                // With bAscending false, repeated calls alternate ORDER_USER_REG_DATE and
                // ORDER_REG_DATE. With bAscending true it stays on ORDER_REG_DATE however often it
                // is called.
                SetCheckMark(this.SortRegisteredDate);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_REG_DATE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_REG_DATE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_REG_DATE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.FileName)
            {
                SetCheckMark(this.SortFilename);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILENAME) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_FILENAME;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILENAME;
            }
            else if (param == LrdConstant.LrdDetailColumnID.RemovedDate)
            {
                // RemovedDate uses the ORDER_DELETE_DATE pair. It is one of the three columns
                // whose result is always copied into PreOrder below, whatever bAscending is.
                SetCheckMark(this.SortRemovedDate);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETE_DATE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_DELETE_DATE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETE_DATE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.Comment)
            {
                SetCheckMark(this.SortComment);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_COMMENT) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_COMMENT;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_COMMENT;
            }
            else if (param == LrdConstant.LrdDetailColumnID.Creator)
            {
                SetCheckMark(this.SortCreator);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_CREATOR) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_CREATOR;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_CREATOR;
            }
            else if (param == LrdConstant.LrdDetailColumnID.Duration)
            {
                // The duration pair follows the same toggle; only the menu item and the two order
                // values differ from the branches around it.
                SetCheckMark(this.SortDuratione);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DURATION) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_DURATION;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DURATION;
            }
            else if (param == LrdConstant.LrdDetailColumnID.Extension)
            {
                SetCheckMark(this.SortExt);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_EXT) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_EXT;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_EXT;
            }
            else if (param == LrdConstant.LrdDetailColumnID.Favorite)
            {
                SetCheckMark(this.SortFavorite);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FAVORITE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_FAVORITE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FAVORITE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.FilePath)
            {
                SetCheckMark(this.SortPath);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_PATH) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_PATH;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_PATH;
            }
            else if (param == LrdConstant.LrdDetailColumnID.FileSize)
            {
                SetCheckMark(this.SortSize);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_SIZE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_SIZE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_SIZE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.FileType)
            {
                // FileType pairs with ORDER_FILE_TYPE and ORDER_USER_FILE_TYPE, the values
                // GetNumberFromID maps to 15 and 268435471.
                SetCheckMark(this.SortType);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILE_TYPE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_FILE_TYPE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILE_TYPE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.FrameSize)
            {
                SetCheckMark(this.SortFrameSize);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_SIZE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_SIZE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_SIZE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.Maker)
            {
                SetCheckMark(this.SortMaker);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_MAKER) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_MAKER;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_MAKER;
            }
            else if (param == LrdConstant.LrdDetailColumnID.Model)
            {
                SetCheckMark(this.SortModel);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_MODEL) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_MODEL;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_MODEL;
            }
            else if (param == LrdConstant.LrdDetailColumnID.gps)
            {
                // The gps column pairs with ORDER_GPS and ORDER_USER_GPS.
                SetCheckMark(this.SortGps);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_GPS) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_GPS;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_GPS;
            }
            else if (param == LrdConstant.LrdDetailColumnID.FrameRate)
            {
                SetCheckMark(this.SortFrameRate);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_RATE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_RATE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_RATE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.ImportedDate)
            {
                SetCheckMark(this.SortIDate);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_IDATE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_IDATE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_IDATE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.ImportedName)
            {
                SetCheckMark(this.SortIName);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_INAME) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_INAME;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_INAME;
            }
            else if (param == LrdConstant.LrdDetailColumnID.DeletedDate)
            {
                // DeletedDate uses the ORDER_DELETED_DATE pair, which is separate from the
                // ORDER_DELETE_DATE pair used by RemovedDate. Unlike RemovedDate, its result
                // reaches PreOrder only when bAscending is true.
                SetCheckMark(this.SortDeletedDate);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETED_DATE) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_DELETED_DATE;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETED_DATE;
            }
            else if (param == LrdConstant.LrdDetailColumnID.SamplingRate)
            {
                SetCheckMark(this.SortSampling);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_SAMPLING) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_SAMPLING;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_SAMPLING;
            }
            else if (param == LrdConstant.LrdDetailColumnID.Channel)
            {
                SetCheckMark(this.SortChannels);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_CHANNELS) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_CHANNELS;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_CHANNELS;
            }
            else if (param == LrdConstant.LrdDetailColumnID.StartTimecode)
            {
                // StartTimecode pairs with ORDER_TC_START and ORDER_USER_TC_START.
                SetCheckMark(this.SortTCSatrt);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_TC_START) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_TC_START;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_TC_START;
            }
            else if (param == LrdConstant.LrdDetailColumnID.DupGroupID)
            {
                // DupGroupID is also always copied into PreOrder below. In the duplicate side bar
                // the parameterless overload starts Order at ORDER_USER_DUPGROUPID, so this branch
                // turns it into ORDER_DUPGROUPID.
                SetCheckMark(this.SortDupGroupID);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_DUPGROUPID) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_DUPGROUPID;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DUPGROUPID;
            }
            else if (param == LrdConstant.LrdDetailColumnID.HiddenClip)
            {
                SetCheckMark(this.SortHiddenClip);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_HIDDEN_CLIP) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_HIDDEN_CLIP;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_HIDDEN_CLIP;
            }
            else if (param == LrdConstant.LrdDetailColumnID.DETAIL_COL_INHOUSE_ORDER)
            {
                // No menu item is passed for the in-house order; SetCheckMark receives null
                // instead. This column is also always copied into PreOrder below.
                SetCheckMark(null);
                // switch ascending/descending
                if ((Order == LrdConstant.LrdAssetOrderSetting.ORDER_USER_INHOUSE_ORDER) || bAscending)
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_INHOUSE_ORDER;
                else
                    Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_INHOUSE_ORDER;
            }

            // PreOrder records the order only for the in-house, duplicate-group and removed-date
            // columns, or when bAscending forces the plain value. Other toggles leave PreOrder at
            // its earlier value, and that earlier value is what the parameterless overload later
            // rebuilds from.
            if (((LrdConstant.LrdDetailColumnID)(param) == LrdConstant.LrdDetailColumnID.DETAIL_COL_INHOUSE_ORDER)
                    || ((LrdConstant.LrdDetailColumnID)(param) == LrdConstant.LrdDetailColumnID.DupGroupID)
                    || ((LrdConstant.LrdDetailColumnID)(param) == LrdConstant.LrdDetailColumnID.RemovedDate)
                    || bAscending)
            {
                // The copy is made after the toggle, so PreOrder holds the new order. For example,
                // a first RemovedDate call from ORDER_DATE leaves ORDER_USER_DELETE_DATE here.
                this.PreOrder = this.Order;
            }

            // With update false, only Order, PreOrder and the tick change, and the thumbnails are
            // not rebuilt here.
            if (update)
            {

                // The preview is cleared before the view is rebuilt with the new order.
                ClearPreview(true);

                // The null test guards the cast that follows. With no side-bar entry the else
                // branch runs and passes true.
                if ((GD[LrdConstant.LrdGlobalConst.CurrentSideBar] != null) && ((LrdConstant.LrdCurrentSideBar)(GD[LrdConstant.LrdGlobalConst.CurrentSideBar]) == LrdConstant.LrdCurrentSideBar.ARCHIVE_IMAGE_RESULT))
                {
                    // Only the archive image result side bar rebuilds with false as the second
                    // argument.
                    UpdateThumbnailViewFromChange(this.AssetCriteria, false);
                }
                else
                {
                    // Every other side bar, and a missing entry, rebuilds with true.
                    UpdateThumbnailViewFromChange(this.AssetCriteria, true);
                }

            }
        }

        /// <summary>
        /// Restores the sort state after a side-bar change without refreshing the view. It picks
        /// Order and the column from the side bar or from PreOrder, setting Order to the opposite
        /// half of the pair so that the final call, which flips it, ends on PreOrder. For example,
        /// PreOrder ORDER_FILENAME gives Order ORDER_USER_FILENAME here and ORDER_FILENAME after
        /// the call, with the FileName item ticked.
        /// </summary>
        private void CheckOrderParameter()
        {
            // In the trend marker side bar the earlier PreOrder is parked in Reserve_Order and
            // Folder_Order takes its place. The switch below then restores Folder_Order rather
            // than the last order.
            if (CurrentSideBarItem == LrdConstant.LrdCurrentSideBar.TRENDMARKER)
            {
                // This is saved before PreOrder is overwritten on the next line; swapping the two
                // lines would lose the earlier value.
                Reserve_Order = this.PreOrder;
                this.PreOrder = Folder_Order;
            }

            // TakenDate is only a starting value. Every path that reaches the final call assigns
            // param, and the paths that do not assign it return early.
            LrdConstant.LrdDetailColumnID param = LrdConstant.LrdDetailColumnID.TakenDate;

            // Trash and duplicate ignore PreOrder entirely. Trash starts at ORDER_DELETE_DATE,
            // which the final call flips to ORDER_USER_DELETE_DATE. Because RemovedDate always
            // updates PreOrder, PreOrder becomes ORDER_USER_DELETE_DATE as well.
            if (CurrentSideBarItem == LrdConstant.LrdCurrentSideBar.Trash)
            {
                Order = LrdConstant.LrdAssetOrderSetting.ORDER_DELETE_DATE;
                param = LrdConstant.LrdDetailColumnID.RemovedDate;
            }
            else if (CurrentSideBarItem == LrdConstant.LrdCurrentSideBar.Duplicate)
            {
                // Starting at ORDER_USER_DUPGROUPID makes the final call end on ORDER_DUPGROUPID,
                // which is also copied into PreOrder.
                Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DUPGROUPID;
                param = LrdConstant.LrdDetailColumnID.DupGroupID;
            }
            else
            {
                // Each case sets the opposite half of PreOrder's pair and its column, so after the
                // final flip Order equals PreOrder again.
                switch (this.PreOrder)
                {
                    // ORDER_NONE shares this case. It starts at ORDER_DATE and ends on
                    // ORDER_USER_DATE rather than coming back to ORDER_NONE. ORDER_USER_DATE
                    // itself round-trips to ORDER_USER_DATE.
                    case LrdConstant.LrdAssetOrderSetting.ORDER_NONE:
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_DATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_DATE;
                        param = LrdConstant.LrdDetailColumnID.TakenDate;
                        break;
                    // ORDER_DATE becomes ORDER_USER_DATE here and ORDER_DATE again after the final
                    // call.
                    case LrdConstant.LrdAssetOrderSetting.ORDER_DATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DATE;
                        param = LrdConstant.LrdDetailColumnID.TakenDate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_REG_DATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_REG_DATE;
                        param = LrdConstant.LrdDetailColumnID.RegsisterDate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_REG_DATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_REG_DATE;
                        param = LrdConstant.LrdDetailColumnID.RegsisterDate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILENAME:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_FILENAME;
                        param = LrdConstant.LrdDetailColumnID.FileName;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_FILENAME:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILENAME;
                        param = LrdConstant.LrdDetailColumnID.FileName;
                        break;

                    // Removed-date orders go through RemovedDate, so after the final call PreOrder
                    // is rewritten with the value it already had.
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETE_DATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_DELETE_DATE;
                        param = LrdConstant.LrdDetailColumnID.RemovedDate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_DELETE_DATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETE_DATE;
                        param = LrdConstant.LrdDetailColumnID.RemovedDate;
                        break;
                    // Deleted-date orders use the DeletedDate column, separate from the
                    // removed-date cases above. PreOrder is not rewritten for them, because the
                    // final call passes bAscending false.
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETED_DATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_DELETED_DATE;
                        param = LrdConstant.LrdDetailColumnID.DeletedDate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_DELETED_DATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DELETED_DATE;
                        param = LrdConstant.LrdDetailColumnID.DeletedDate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_COMMENT:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_COMMENT;
                        param = LrdConstant.LrdDetailColumnID.Comment;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_COMMENT:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_COMMENT;
                        param = LrdConstant.LrdDetailColumnID.Comment;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_CREATOR:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_CREATOR;
                        param = LrdConstant.LrdDetailColumnID.Creator;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_CREATOR:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_CREATOR;
                        param = LrdConstant.LrdDetailColumnID.Creator;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_DURATION:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DURATION;
                        param = LrdConstant.LrdDetailColumnID.Duration;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_DURATION:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_DURATION;
                        param = LrdConstant.LrdDetailColumnID.Duration;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_EXT:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_EXT;
                        param = LrdConstant.LrdDetailColumnID.Extension;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_EXT:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_EXT;
                        param = LrdConstant.LrdDetailColumnID.Extension;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_FAVORITE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FAVORITE;
                        param = LrdConstant.LrdDetailColumnID.Favorite;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_FAVORITE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_FAVORITE;
                        param = LrdConstant.LrdDetailColumnID.Favorite;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_PATH:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_PATH;
                        param = LrdConstant.LrdDetailColumnID.FilePath;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_PATH:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_PATH;
                        param = LrdConstant.LrdDetailColumnID.FilePath;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_SIZE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_SIZE;
                        param = LrdConstant.LrdDetailColumnID.FileSize;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_SIZE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_SIZE;
                        param = LrdConstant.LrdDetailColumnID.FileSize;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_FILE_TYPE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILE_TYPE;
                        param = LrdConstant.LrdDetailColumnID.FileType;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_FILE_TYPE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_FILE_TYPE;
                        param = LrdConstant.LrdDetailColumnID.FileType;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_SIZE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_SIZE;
                        param = LrdConstant.LrdDetailColumnID.FrameSize;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_SIZE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_SIZE;
                        param = LrdConstant.LrdDetailColumnID.FrameSize;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_MAKER:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_MAKER;
                        param = LrdConstant.LrdDetailColumnID.Maker;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_MAKER:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_MAKER;
                        param = LrdConstant.LrdDetailColumnID.Maker;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_MODEL:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_MODEL;
                        param = LrdConstant.LrdDetailColumnID.Model;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_MODEL:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_MODEL;
                        param = LrdConstant.LrdDetailColumnID.Model;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_GPS:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_GPS;
                        param = LrdConstant.LrdDetailColumnID.gps;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_GPS:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_GPS;
                        param = LrdConstant.LrdDetailColumnID.gps;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_RATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_RATE;
                        param = LrdConstant.LrdDetailColumnID.FrameRate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_FRAME_RATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_FRAME_RATE;
                        param = LrdConstant.LrdDetailColumnID.FrameRate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_IDATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_IDATE;
                        param = LrdConstant.LrdDetailColumnID.ImportedDate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_IDATE:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_IDATE;
                        param = LrdConstant.LrdDetailColumnID.ImportedDate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_INAME:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_INAME;
                        param = LrdConstant.LrdDetailColumnID.ImportedName;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_INAME:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_INAME;
                        param = LrdConstant.LrdDetailColumnID.ImportedName;
                        break;

                    // Hidden-clip orders round-trip the same way through the HiddenClip column.
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_HIDDEN_CLIP:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_HIDDEN_CLIP;
                        param = LrdConstant.LrdDetailColumnID.HiddenClip;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_HIDDEN_CLIP:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_HIDDEN_CLIP;
                        param = LrdConstant.LrdDetailColumnID.HiddenClip;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_SAMPLING:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_SAMPLING;
                        param = LrdConstant.LrdDetailColumnID.SamplingRate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_SAMPLING:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_SAMPLING;
                        param = LrdConstant.LrdDetailColumnID.SamplingRate;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_CHANNELS:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_CHANNELS;
                        param = LrdConstant.LrdDetailColumnID.Channel;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_CHANNELS:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_CHANNELS;
                        param = LrdConstant.LrdDetailColumnID.Channel;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_TC_START:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_TC_START;
                        param = LrdConstant.LrdDetailColumnID.StartTimecode;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_TC_START:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_TC_START;
                        param = LrdConstant.LrdDetailColumnID.StartTimecode;
                        break;
                    // Dup-group ordering outside the duplicate side bar still goes through
                    // DupGroupID, so PreOrder is rewritten with the restored value.
                    case LrdConstant.LrdAssetOrderSetting.ORDER_DUPGROUPID:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_USER_DUPGROUPID;
                        param = LrdConstant.LrdDetailColumnID.DupGroupID;
                        break;
                    case LrdConstant.LrdAssetOrderSetting.ORDER_USER_DUPGROUPID:
                        Order = LrdConstant.LrdAssetOrderSetting.ORDER_DUPGROUPID;
                        param = LrdConstant.LrdDetailColumnID.DupGroupID;
                        break;
                    // ORDER_DEFAULT returns before the final call, leaving Order, PreOrder and the
                    // menu ticks untouched. The trend-marker swap above has already happened by
                    // then.
                    case LrdConstant.LrdAssetOrderSetting.ORDER_DEFAULT:
                        return;
                    // Any other PreOrder returns the same way without changing Order or the ticks.
                    // This includes the in-house orders, which have no case here.
                    default:
                        return;
                }
            }

            // update is false, so no preview clearing or thumbnail rebuild happens here.
            // bAscending is false, so the column overload toggles Order, and that toggle brings
            // the value set above back to PreOrder's.
            CheckOrderParameter(param, false, false);
        }

        #region GV Item Functions

        /// <summary>
        /// Handles a drop on the whole library. "FolderItem" is tested before "AssetsFolder", so
        /// when both formats are present the folder node wins. Data in neither format is ignored.
        /// </summary>
        private void AllDropItem(object sender, DragEventArgs e)
        {
            // A dropped folder tree node is registered as a whole by queuing an LrddbRegisterNode
            // command.
            if (e.Data.GetDataPresent("FolderItem"))
            {
                // The as cast yields null when the data is not a TreeNode. The CanRegisterFiles
                // test below runs only for a non-null node.
                TreeNode data = e.Data.GetData("FolderItem") as TreeNode;

                // A node that reports it cannot register files shows the register error, and
                // nothing is queued.
                if ((data != null) && (data.CanRegisterFiles() == false))
                {
                    ShowRegisterError();
                    return;
                }

                // The node goes into the parameters under FOLDER_ITEM and is also passed to
                // addOperation as the second argument.
                Dictionary<LrdCopyParamType, object> paras = new Dictionary<LrdCopyParamType, object> { { LrdCopyParamType.FOLDER_ITEM, data } };
                // AddRefNode is called once per drop, before the command is built and queued.
                data.AddRefNode();

                // The command gets the register title from the resources, the parameter dictionary
                // and a null third argument.
                LrddbRegisterNode cmd = new LrddbRegisterNode(Properties.Resources.RES_v03_strRegister, paras, null);
                // All three handlers are attached before addOperation, so they are in place before
                // the queued command can run. Progress updates go to UpdateLibrary2.
                cmd.UIBegin += new UIBeginHandler(ProgressbarStart);
                cmd.UIUpdate += new UIUpdateHandler(UpdateLibrary2);
                cmd.UIEnd += new UIEndHander(ProgressbarEnd);
                // The command is queued on oTask together with the node, not run here.
                oTask.addOperation(cmd, data);

            }
            else if (e.Data.GetDataPresent("AssetsFolder"))
            {
                // Asset-folder drops carry ids, which are copied into a list and passed to
                // LrdAskCopyOnlyOrCopyRegister.
                var data = e.Data.GetData("AssetsFolder") as IEnumerable<UInt64>;
                // The dictionary is left empty. The matching branch in DropItemInMyFraforite
                // passes a Favorite entry instead, and that is the only difference between the two
                // asset-folder paths.
                Dictionary<LrdCopyParamType, Object> paras = new Dictionary<LrdCopyParamType, object>();

                LrdAskCopyOnlyOrCopyRegister(data.ToList(), paras);
            }
        }

        /// <summary>
        /// Handles a drop on the favorite target. It tests "Assets", then "AssetsFolder", then
        /// "FolderItem", and every branch carries the same value 3 into the favorite handling.
        /// </summary>
        internal void DropItemInMyFraforite(object sender, DragEventArgs e)
        {
            // Asset ids go straight to DropItemInMyFraforiteSub rather than being queued as a
            // register command.
            if (e.Data.GetDataPresent("Assets"))
            {
                IEnumerable<ulong> data = e.Data.GetData("Assets") as IEnumerable<ulong>;
                // The selection is reset only when GetCurrentListBox returns a list box.
                var oListBox = GetCurrentListBox();
                // The selection is set to -1 before the dropped ids are handled.
                if (oListBox != null)
                    oListBox.SelectedItem = -1;
                // The 3 here matches the FavoriteItem(3) used by the other two branches.
                DropItemInMyFraforiteSub(data, 3);
            }
            else if (e.Data.GetDataPresent("AssetsFolder"))
            {
                var data = e.Data.GetData("AssetsFolder") as IEnumerable<ulong>;
                // This works like the asset-folder branch of AllDropItem but adds a Favorite entry
                // wrapping FavoriteItem(3).
                Dictionary<LrdCopyParamType, Object> paras = new Dictionary<LrdCopyParamType, object> { { LrdCopyParamType.Favorite, new FavoriteItem(3) } };
                LrdAskCopyOnlyOrCopyRegister(data.ToList(), paras);
            }
            else if (e.Data.GetDataPresent("FolderItem"))
            {
                // The same steps as the FolderItem branch of AllDropItem follow, with the same
                // CanRegisterFiles test and error.
                TreeNode data = e.Data.GetData("FolderItem") as TreeNode;

                if ((data != null) && (data.CanRegisterFiles() == false))
                {
                    ShowRegisterError();
                    return;
                }

                // The parameters hold only the Favorite entry and no FOLDER_ITEM entry. The node
                // still reaches the command as the second argument to addOperation.
                Dictionary<LrdCopyParamType, object> paras = new Dictionary<LrdCopyParamType, object> { { LrdCopyParamType.Favorite, new FavoriteItem(3) } };
                data.AddRefNode();

                LrddbRegisterNode cmd = new LrddbRegisterNode(Properties.Resources.RES_v03_strRegister, paras, null);
                // As in AllDropItem, the handlers are attached before the command is queued.
                cmd.UIBegin += new UIBeginHandler(ProgressbarStart);
                cmd.UIUpdate += new UIUpdateHandler(UpdateLibrary2);
                cmd.UIEnd += new UIEndHander(ProgressbarEnd);
                oTask.addOperation(cmd, data);
            }
        }

        #endregion // GV Item Functions
    }
}
