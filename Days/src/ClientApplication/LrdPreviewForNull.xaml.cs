using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Data;using System.Windows.Media.Animation;
using Days.JalveRio;
using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Diagnostics;namespace Days.ClientApplication
{
    /// <summary>
    /// LrdPreviewForNull.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LrdPreviewForNull : Page, IPreviewForXXX
    {
        #region IPreviewForXXX
        /// <summary>
        /// Placeholder preview used when nothing is shown; every member returns an empty, zero,
        /// false or null result.
        /// </summary>
        public LrdPreviewForNull()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 고해상도 사진, 실제 비디오의 해상도
        /// 줌, 팬, 드래그, PtInRect(pt in image), Max, 실제해상도에 대한 바인딩값 등에서 사용한다.
        /// </summary>

        public System.Windows.Size ImageSize
        {
            // Always zero by zero, and assignments are ignored, so zoom and pan code must handle a
            // zero size.
            get { return new System.Windows.Size(0, 0); }
            set { }
        }

        /// <summary>
        /// ImageViewerControl(Grid)의 크기를 리턴함.
        /// 팬, PtInRect(pt in image), Max 영역에 대한 바인딩값 등에서 사용한다.
        /// </summary>
        public System.Windows.Size CanvasSize
        {
            get
            {
                // Zero size, so any code dividing by the canvas size must guard against zero.
                return new Size(0, 0);

            }
        }
        /// <summary>
        /// 비디오면 MediaElement Visual, Image면 Blender Visual을 반환
        /// </summary>
        public FrameworkElement ViewElement
        {
            // No visual exists, so callers must check for null before using it.
            get { return null; }
        }

        /// <summary>
        /// 비디오 컨트롤 팝업이 떠 있는지 아닌지 반환(Alt+돌출바)
        /// </summary>
        /// <returns></returns>
        public bool IsShowedPopup()
        {
            return false;
        }

        /// <summary>
        /// 마우스가 돌출바에 있을때만 나타나게
        /// </summary>
        public void CanShowControl()
        {
        }

        public void ShowControl()
        {
        }

        public void HideControl2()
        {

        }
        /// <summary>
        /// 비디오에서 사운드를 끈다
        /// </summary>
        public void StopPlayer()
        {
        }

        /// <summary>
        /// Viewer에 로딩 서클을 표시
        /// </summary>
        /// <returns></returns>
        public bool StartLoadingCircle()
        {
            // False tells the caller no loading circle was shown.
            return false;
        }

        /// <summary>
        /// 로딩 서클을 제거
        /// </summary>
        /// <returns></returns>
        public bool EndLoadingCircle()
        {
            return false;
        }
        /// <summary>
        /// OPEN 기능으로 리스트에 없는 아이템을 바인딩하기 위해.
        /// </summary>
        public ImageFile ImageFile
        {
            // Null, because no item is bound to this preview.
            get { return null; }
        }

        /// <summary>
        /// MediaType을 반환한다.
        /// </summary>
        /// <returns></returns>
        public MediaType GetMediaType()
        {
            // MediaType.Null lets callers tell this placeholder apart from a photo or video
            // preview.
            return MediaType.Null;
        }
        #endregion
    }
}
