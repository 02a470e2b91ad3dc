using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace SecurityCard
{
    public partial class App : Application
    {
        //--------------------------------------------------
        public App()
        {
            // UnhandledException을 가로채기 위한 처리기(handler) 전역 처리기
            this.UnhandledException += this.Application_UnhandledException;
            
            // The handler above is attached before InitializeComponent, so exceptions thrown while
            // the XAML loads also reach it.
            InitializeComponent();

            // 전화 관련 응용 프로그램 초기화(탐색에 점 포함)
            InitializePhoneApplication();

            // 디버깅하는 동안 그래프 차트 프로파일링 정보 표시
            if (Debugger.IsAttached)
            {
                // 프레임 속도 카운터가 표시되고 있는 동안 현재 보기가 연속적으로
                // 다시 그려집니다.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // 응용 프로그램이 활성화되지 않은 동안 그래프 차트
                // 시각화를 표시합니다. 이러한 비활성화 모드를 실행하면 프로세스
                // CPU 사용률 및 I/O를 관찰할 수 있습니다.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }
        
        // 이 코드는 시작할 때 한 번 실행됨(즉, 응용 프로그램이 시작되어 완전히 
        // 로드될 때 한 번 실행되어야 함)
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // 이 코드는 파일 검색 페이지로 에뮬레이트할 경우 실행됨
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // 이 코드는 조각을 내보낼 경우 실행됨(즉, 페이지가 백 스택으로 이동됨)
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // 이 코드는 응용 프로그램을 닫을 경우 실행됨(즉, 사용자가 뒤로 단추를 누르는 경우)
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            
        }

        // 탐색에 실패한 경우 이 코드는 실행됨;
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Break only when a debugger is attached. The message box is shown in every case.
            if (Debugger.IsAttached)
            {
                // 탐색에 실패했습니다. 브레이크 표시...
                Debugger.Break();
            }
            MessageBox.Show("탐색 오류가 발생했습니다!", "카드 보관함", MessageBoxButton.OK);
            
        }
        
        //--------------------------------------------------
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // 예외가 발생했습니다. 브레이크 표시...
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
            // e.Handled is never set here, so after the message the runtime still treats the
            // exception as unhandled.
            MessageBox.Show("런타임 오류가 발생했습니다!", "카드 보관함", MessageBoxButton.OK);
            
        }
        #region Phone application initialization

        // RootFrame초기화를 일회성으로 전달하십시오. (페이지 페이지)
        private bool phoneApplicationInitialized = false;

        // 이 코드를 변경하여 전화 응용 프로그램을 초기화하지 마십시오.
        private void InitializePhoneApplication()
        {
            // This guard keeps a second call from creating another frame and attaching the
            // handlers twice.
            if (phoneApplicationInitialized)
                return;

            // 이러한 줄은 중복 초기화를 방지하기 위해 전화 프레임을 생성
            // XAML 및 설정으로 페이지를 탐색하기 때문에 CompleteInitializePhoneApplication에
            // RootVisual 특성
            RootFrame = new TransitionFrame();
            // RootVisual is assigned only after the first navigation completes, so the frame is
            // not shown before its first page has loaded.
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            
            // 탐색 실패 처리
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Set only after the frame and its handlers are in place.
            phoneApplicationInitialized = true;
        }

        // 이 코드는 응용 프로그램 전체에서 액세스할 수 있는 인스턴스 변수를
        // 제공함.
        // 응용 프로그램의 루트 그래프 조각에 대한 참조를 듭니다.
        public PhoneApplicationFrame RootFrame { get; private set; }

        // 이 코드를 초기화 페이지에 연결합니다(MainPage.xaml). 이 코드는 탐색
        // 프레임이 해당 내용을 로드하고 통제를 제공한 후에 발생합니다.
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 페이지 프레임이 내용을 로드했으므로 RootVisual 창
            // 응용 프로그램 실행 중에 변경되지 않음.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // RootFrame 이벤트 처리기의 등록 취소 이벤트는 여기서 더 이상 필요하지 않음
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        #endregion
    }
}
