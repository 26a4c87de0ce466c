/*
 * Exposes an object to script in the bubble's WebView and routes each call by its method name:
 * closing the bubble, checking an ad install, or forwarding an amount change. The close handlers
 * live in a static event, so any bridge instance reaches them.
 */
using System;
using System.Runtime.CompilerServices;
using Windows.Foundation.Metadata;

namespace SeldaLor.Bubble
{
    /// <summary>
    /// 提供API的方式来控制气泡的输入对话
    /// </summary>
    [AllowForWeb]
    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
    [Version(17301504u)]
    internal sealed class BubbleBridge
    {
        /// <summary>
        /// 这个地方是为了与JS进行通讯
        /// </summary>
        public string mgExchange(string method, string para)
        {
            if(method == "closeWindow")
            {
                _bubbleCloseAction?.Invoke(null, null);
            }else if(method == "checkAdInstall")
            {
                BubbleAdvert.AdInstallResult installResult = new BubbleAdvert.AdInstallResult(para);
                return installResult.CheckInstall();
            }else if(method == "pwChange")
            {
                BubbleAdvert.PwResult pwResult = new BubbleAdvert.PwResult(para);
                pwResult.CheckInstall();
            }
            // Every call except checkAdInstall, including closeWindow, pwChange and unknown names,
            // echoes the method name joined with the parameter text.
            return method + para;
        }

        internal static event EventHandler CloseAction
        {
            // Synchronized on a static accessor locks on the type, so adds and removes from
            // different threads run one at a time.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _bubbleCloseAction += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _bubbleCloseAction -= value;
            }
        }

        private static EventHandler _bubbleCloseAction;

    }
}
