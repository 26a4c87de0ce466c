/*
 * Gives the current view's physical screen size in raw pixels and its ratios to a 1920 by 1080
 * reference. Each property reads DisplayInformation again on every access, so it needs a thread
 * tied to a view.
 */
using System;
using Windows.Graphics.Display;

namespace SeldaLor.Advertising
{
    class ScreenPercent
    {

        /// <summary>
        /// Actual size divided by the reference size; the bili properties give the inverse.
        /// Example: a screen 2560 raw pixels wide gives WidthScreen 2560/1920 ≈ 1.333 and Widthbili
        /// 1920/2560 = 0.75.
        /// </summary>
        static internal double WidthScreen
        {
            get
            {
                UInt32 screenWidth = DisplayInformation.GetForCurrentView().ScreenWidthInRawPixels;
                return screenWidth / 1920.0;
            }
        }
        static internal double HeightScreen
        {
            get
            {
                UInt32 screenHeight = DisplayInformation.GetForCurrentView().ScreenHeightInRawPixels;
                return screenHeight / 1080.0;

            }
        }
        static internal double Widthbili
        {
            get
            {
                UInt32 screenWidth = DisplayInformation.GetForCurrentView().ScreenWidthInRawPixels;
                return 1920.0 / screenWidth;

            }
        }
        static internal double Heightbili
        {
            get
            {
                UInt32 screenHeight = DisplayInformation.GetForCurrentView().ScreenHeightInRawPixels;
                return 1080.0 / screenHeight;

            }
        }
        /// <summary>
        /// 获取真实分辨率下的高度
        /// </summary>
        static internal Double RealHeight
        {
            get
            {
                return DisplayInformation.GetForCurrentView().ScreenHeightInRawPixels;
            }
        }


        /// <summary>
        /// 获取真实分辨率下的宽度
        /// </summary>
        static internal Double RealWidth
        {
            get
            {
                return DisplayInformation.GetForCurrentView().ScreenWidthInRawPixels;
            }
        }
    }

}
