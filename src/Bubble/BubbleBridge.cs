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
                BubbleAdvert.AdInstallResult obj = new BubbleAdvert.AdInstallResult(para);
                return obj.CheckInstall();
            }else if(method == "pwChange")
            {
                BubbleAdvert.PwResult obj = new BubbleAdvert.PwResult(para);
                obj.CheckInstall();
            }
            return method + para;
        }

        internal static event EventHandler _closeAction
        {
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
