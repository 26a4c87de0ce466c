/*
 * Static entry point for the bubble. It lazily creates the shared layout, Bubble and BubbleContent
 * instances, and keeps the opened and closed handlers that BubbleContent receives when
 * ShowBubbleContent runs. ShowBubble decides whether to show at all and signs the user in first
 * when needed.
 */
using System;
using System.Runtime.CompilerServices;
using Windows.System.Profile;

namespace SeldaLor.Bubble
{
    public static class BubbleManager
    {

        /// <summary>
        /// 气泡打开时触发
        /// </summary>
        public static event EventHandler<bool> BubbleOpened
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _bubbleOpened += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _bubbleOpened -= value;
            }
        }

        public static BubbleLayout BubbleCommand
        {
            get
            {
                if (_bubbleCommand == null)
                {
                    // Setting BubbleCommand to null makes the next read create a fresh default
                    // layout.
                    _bubbleCommand = new BubbleLayout();
                }
                return _bubbleCommand;
            }
            set
            {
                _bubbleCommand = value;
            }
        }

        private static Bubble _Bubble
        {
            get
            {
                if (_bubble == null)
                {
                    _bubble = new Bubble();
                }
                return _bubble;
            }
        }

        private static BubbleContent _BubbleContent
        {
            get
            {
                if (_bubbleContent == null)
                {
                    _bubbleContent = new BubbleContent();
                }
                return _bubbleContent;
            }
        }

        /// <summary>
        /// 气泡关闭时触发
        /// </summary>
        public static event EventHandler<bool> BubbleClosed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]    
            add
            {
                _bubbleClosed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _bubbleClosed -= value;
            }
        }

        /// <summary>
        /// 显示气泡
        /// </summary>
        public async static void ShowBubble()
        {
            // Mobile device families never show the bubble.
            if (AnalyticsInfo.VersionInfo.DeviceFamily.Contains("Windows.Mobile"))
            {//手机版本不显示气泡
                return;
            }

            // The bubble is shown only when the debug setting contains "OpenCsd"; otherwise the
            // method does nothing.
            if (ApplicationManager2.Debug.Contains("OpenCsd"))
            {
                if (User.AuthenticationManager2.UserProfile.IsSignedIn == false)
                {

                    // The bubble opens only if sign-in completes and the profile is then signed
                    // in; otherwise nothing is shown. Because the method is async void, callers
                    // cannot await it or catch its exceptions.
                    if ((await User.AuthenticationManager2.AuthenticateAsync(new AuthenticationNavigationCommand2())).IsCompleted)
                    {
                        if (User.AuthenticationManager2.UserProfile.IsSignedIn)
                        {
                            _Bubble.Show(null);
                        }
                    }
                }
                else
                {
                    _Bubble.Show(null);
                }
            
            }




        }

        internal static void ShowBubbleContent()
        {
            // Delegates are immutable, so the handlers passed here are the ones registered at this
            // moment. Handlers added later do not reach a bubble already shown, because
            // BubbleContent keeps its own copies.
            _BubbleContent.Show(BubbleCommand, _bubbleOpened, _bubbleClosed);
        }

        private static BubbleLayout _bubbleCommand;

        private static Bubble _bubble;

        private static BubbleContent _bubbleContent;

        private static EventHandler<bool> _bubbleOpened;

        private static EventHandler<bool> _bubbleClosed;
    }
}
