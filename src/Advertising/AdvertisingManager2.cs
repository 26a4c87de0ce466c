/*
 * Static entry points for the ad add-on: opening the rewards wall, raising its events, scanning ad
 * tasks, and handling toast and exit ads. Events are stored in Windows Runtime token tables, so
 * adding a handler returns a registration token, and the Fire methods raise events with a null
 * sender. A task scan runs a service fetch, then GetCompletedTasks, then a report call, then
 * UpdateAdRewardsAsync. That last step raises AdRewardsChanged on the UI thread, but only for
 * rewards the shared cache lets through. Opening the wall needs a valid token and a set
 * IntegralWallUri. UI work is passed to the main view's dispatcher.
 */
using SeldaLor.Advertising.UI;
using SeldaLor.Service;
using SeldaLor.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Core;
using Windows.Storage;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Advertising
{
    /// <summary>
    /// 广告管理器
    /// </summary>
    static class AdvertisingManager2
    {
        /// <summary>
        /// Shared by every reward announcement. FireAdRewardsChangedEvent filters through it, and
        /// RemoveCache deletes entries from it by reward id.
        /// </summary>
        static DataCache _Cache = new DataCache();

        /// <summary>
        /// These backing fields start null. The matching properties below create each table on
        /// first use through GetOrCreateEventRegistrationTokenTable, which sets the field by
        /// reference.
        /// </summary>
        static EventRegistrationTokenTable<EventHandler<object>> _integralWallClosedTokenTable;
        static EventRegistrationTokenTable<EventHandler<AdRewardsChangedEventArgs2>> _adRewardsChangedTokenTable;
        static EventRegistrationTokenTable<EventHandler<string>> _bubbleIntegralWallRewardsChangedTokenTable;
        static EventRegistrationTokenTable<EventHandler<string>> _firePwChangeTokenTable;

        static EventRegistrationTokenTable<EventHandler<object>> _IntegralWallClosedEventSource
        {
            get
            {
                return EventRegistrationTokenTable<EventHandler<object>>.GetOrCreateEventRegistrationTokenTable(ref _integralWallClosedTokenTable);
            }
        }

        static EventRegistrationTokenTable<EventHandler<AdRewardsChangedEventArgs2>> _AdRewardsChangedEventSource
        {
            get
            {
                return EventRegistrationTokenTable<EventHandler<AdRewardsChangedEventArgs2>>.GetOrCreateEventRegistrationTokenTable(ref _adRewardsChangedTokenTable);
            }
        }

        static EventRegistrationTokenTable<EventHandler<string>> _BubbleIntegralWallRewardsChangedEventSource
        {
            get
            {
                return EventRegistrationTokenTable<EventHandler<string>>.GetOrCreateEventRegistrationTokenTable(ref _bubbleIntegralWallRewardsChangedTokenTable);
            }
        }

        static EventRegistrationTokenTable<EventHandler<string>> _FirePwChangeEventSource
        {
            get
            {
                return EventRegistrationTokenTable<EventHandler<string>>.GetOrCreateEventRegistrationTokenTable(ref _firePwChangeTokenTable);
            }
        }

        #region events
        /// <summary>
        /// 积分墙关闭事件
        /// </summary>
        public static event EventHandler<object> IntegralWallClosed
        {
            // Adds the handler to the table; remove looks the handler up in the same table.
            add
            {
                _IntegralWallClosedEventSource.AddEventHandler(value);
            }
            remove
            {
                _IntegralWallClosedEventSource.RemoveEventHandler(value);
            }
        }

        public static event EventHandler<AdRewardsChangedEventArgs2> AdRewardsChanged
        {
            add
            {
                _AdRewardsChangedEventSource.AddEventHandler(value);
            }
            remove
            {
                _AdRewardsChangedEventSource.RemoveEventHandler(value);
            }
        }

        public static event EventHandler<string> BubbleIntegralWallRewardsChanged
        {
            add
            {
                _BubbleIntegralWallRewardsChangedEventSource.AddEventHandler(value);
            }
            remove
            {
                _BubbleIntegralWallRewardsChangedEventSource.RemoveEventHandler(value);
            }
        }

        public static event EventHandler<string> BubbleIntegralWallFirePwChangeEvents
        {
            add
            {
                _FirePwChangeEventSource.AddEventHandler(value);
            }
            remove
            {
                _FirePwChangeEventSource.RemoveEventHandler(value);
            }
        }


        /// <summary>
        /// InvocationList is null when no handler is registered, so the null-conditional call makes
        /// raising with no subscribers a no-op. The sender is null because the class is static.
        /// </summary>
        internal static void FireBubbleIntegralWallRewardsChanged(string para)
        {
            _BubbleIntegralWallRewardsChangedEventSource.InvocationList?.Invoke(null, para);
        }

        internal static void FirePwChangeEvents(string para)
        {
            _FirePwChangeEventSource.InvocationList?.Invoke(null, para);
        }

        internal static void FireIntegralWallClosedEvent()
        {
            _IntegralWallClosedEventSource.InvocationList?.Invoke(null, null);
        }

        /// <exception cref="ArgumentNullException"></exception>
        internal static void FireAdRewardsChangedEvent(IList<AdReward2> adRewards)
        {
            if (adRewards == null)
            {
                throw new ArgumentNullException(nameof(adRewards));
            }

            // Only the rewards GetDistinct returns are announced. If it returns none, no event is
            // raised and nothing is queued.
            var updatedAdRewards = _Cache.GetDistinct(adRewards);

            if (updatedAdRewards.Count > 0)
            {
                // Handlers run on the main view's UI thread. The returned operation is not
                // awaited, so this method returns before the handlers run.
                var task = CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                {
                    _AdRewardsChangedEventSource.InvocationList?.Invoke(null, new AdRewardsChangedEventArgs2(updatedAdRewards));
                });
            }
        }
        #endregion

        #region 新接口

        internal static Uri IntegralWallUri { get; set; }


        public static void OpenIntegralWall()
        {
            // Defaults to showing the wall inside the app.
            var command = new NavigationCommand();
            command.Type = DisplayLocation.InApp;
            OpenIntegralWall(command);
        }

        /// <exception cref="ArgumentNullException"></exception>
        public static void OpenIntegralWall(INavigationCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // With an invalid token the wall is not opened. Retry is called and this call does
            // nothing more.
            if (!ApplicationManager2.TokenIsValid)
            {
                ApplicationManager2.Retry();
                return;
            }

            if (IntegralWallUri == null)
            {
                return;
            }
            // Copies the caller's command field by field into a NavigationCommand, which
            // AppendCommand then combines with the wall URI.
            NavigationCommand actualCommand = new NavigationCommand();
            actualCommand.Type = command.Type;
            actualCommand.ParentContainer = command.ParentContainer;
            actualCommand.CanHandleBackRequest = command.CanHandleBackRequest;
            actualCommand.CallbackId = command.CallbackId;
            actualCommand.Comment = command.Comment;
            Uri uri = NavigationCommand.AppendCommand(IntegralWallUri, actualCommand);
            // Launching and frame navigation happen on the main view's dispatcher, so this method
            // can be called off the UI thread. It returns without waiting.
            var task = CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
             {
                 // InSystem opens the system browser. Every other Type, including InApp, takes the
                 // in-app path.
                 if (actualCommand.Type == DisplayLocation.InSystem)
                 {
                     OpenIntegralWallInBrowser(uri);

                 }
                 else
                 {
                     OpenIntegralWallInApp(actualCommand, uri);
                 }
             });
        }

        private static void OpenIntegralWallInBrowser(Uri uri)
        {
            try
            {
                // The launch operation is not awaited, so only exceptions thrown synchronously
                // reach the catch.
                _ = Launcher.LaunchUriAsync(uri);
            }
            catch
            {

            }
        }

        private static void OpenIntegralWallInApp(INavigationCommand command, Uri uri)
        {
            try
            {
                // With no current window there is nothing to host the page, so the wall opens in
                // the browser instead.
                if (Window.Current == null)
                {
                    OpenIntegralWallInBrowser(uri);
                }
                else//存在主窗口
                {
                    Frame frame;
                    var commandFrame = command.ParentContainer as Frame;
                    // How the frame is chosen: with no ParentContainer, the window's root Frame is
                    // used; a Frame container is used directly; any other container type leaves
                    // frame null and falls through to the floating window. For example, a Grid as
                    // ParentContainer gives a null commandFrame and a null frame.
                    if (commandFrame == null && command.ParentContainer == null)
                    {
                        frame = Window.Current.Content as Frame;
                    }
                    else
                    {
                        frame = commandFrame;
                    }

                    // Also reached when the window's content is not a Frame.
                    if (frame == null)//浮窗呈现
                    {
                        IntegralWallUI integralWallWindow = new IntegralWallUI();
                        integralWallWindow.LoadCommand(command, true);
                        integralWallWindow.Show(uri);
                    }
                    else
                    {
                        // The page gets the command and the URI together, wrapped in a
                        // SecurityNavigation, as its navigation parameter.
                        frame.Navigate(typeof(IntegralWallPage), new SecurityNavigation(command, uri));
                    }
                }
            }
            catch (Exception)
            {
            }
        }




        #endregion

        internal static bool RemoveCache(string adRewardId)
        {
            // Returns the cache's result for removing this reward id.
            return _Cache.Remove(adRewardId);
        }

        internal static async void UpdateAdRewardsAsync()
        {
            // Because this is async void, callers cannot await it or observe its exceptions. The
            // event fires only when the service reports completion and returns at least one
            // reward.
            AdvertisingService service = new AdvertisingService();
            var result = await service.UpdateAdRewardsAsync();

            if (result.IsCompleted&&result.AdRewards.Count>0)
            {
                FireAdRewardsChangedEvent(result.AdRewards);
            }
        }


        /// <summary>
        /// 动态扫描任务
        /// </summary>
        internal static async void ScanTasksAsync(string previousCompletedTasks)
        {
            // Fetches tasks for the given previousCompletedTasks value and detects which are completed
            // locally. It reports those through a second IntegralWallService, then refreshes
            // rewards. Nothing is reported or refreshed when the fetch is incomplete or no task is
            // completed.
            IntegralWallService service = new IntegralWallService();
            var result = await service.GetJifenTasksAsync(previousCompletedTasks);

            var tasks = result.AdTasks;
            if (result.IsCompleted)
            {
                if (tasks.Count > 0)
                {
                    var completedTasks = GetCompletedTasks(tasks);
                    if (!string.IsNullOrEmpty(completedTasks))
                    {
                        // Awaited so the rewards refresh starts only after the completion report
                        // finishes.
                        await new IntegralWallService().ScanTasksAsync(completedTasks);
                        UpdateAdRewardsAsync();
                    }
                }
            }
        }

        /// <summary>
        /// 扫描任务
        /// </summary>
        internal static async void GetAdTasksAsync()
        {
            // Same flow as ScanTasksAsync, but the fetch takes no argument and the report goes
            // through UpdateAdTaskAsync on the same service instance.
            IntegralWallService service = new IntegralWallService();
            var result = await service.GetAdTasksAsync();
            var tasks = result.AdTasks;
            if (result.IsCompleted)
            {
                if (tasks.Count > 0)
                {
                    var completedTasks = GetCompletedTasks(tasks);
                    if (!string.IsNullOrEmpty(completedTasks))
                    {
                        await service.UpdateAdTaskAsync(completedTasks);
                        UpdateAdRewardsAsync();
                    }
                }
            }

        }

        /// <summary>
        /// 获取完成的任务
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        static string GetCompletedTasks(IList<AdTask> tasks)
        {
            // A null list throws ArgumentNullException with no parameter name.
            if (tasks == null)
            {
                throw new ArgumentNullException();
            }

            // Detect runs on each task before IsCompleted is read. Ids are joined with a leading
            // colon, which is then dropped: ids 3 and 7 give ":3:7", then "3:7". With no completed
            // task the result is an empty string.
            string completedTasks = string.Empty;
            foreach (var task in tasks)
            {
                task.Detect();
                if (task.IsCompleted)
                {
                    completedTasks += ":" + task.Id;
                }
            }
            if (!string.IsNullOrEmpty(completedTasks))
            {
                completedTasks = completedTasks.Substring(1, completedTasks.Length - 1);
            }
            return completedTasks;
        }

        //退屏广告
        public static int ExitAd()
        {
            // Returns the status from ExitAdUrl.Show: 0 when the launch was started, 1 when no
            // exit ad has been saved, 2 when building or launching the URI threw.
            return ExitAdUrl.Show();
        }

        public static async void ToastAd(IActivatedEventArgs args)
        {
            try
            {
                // Acts only for toast activations whose argument contains mgadurl and does not
                // split into exactly two parts on '|'.
                if (args.Kind == ActivationKind.ToastNotification)
                {

                    ToastNotificationActivatedEventArgs e = args as ToastNotificationActivatedEventArgs;
                    string[] postValues = e.Argument.Split('|');
                    string key = "mgadurl";

                    if (e.Argument.Contains(key) && postValues.Length != 2)
                    {
                        //如果包含mgadurl说明是通过广告打开的
                        string url = e.Argument.Substring(key.Length + 1, e.Argument.Length - key.Length - 1);
                        string advertPlaceKey = string.Empty;
                        string advertKey = string.Empty;
                        if (postValues.Length > 2)
                        {
                            url = postValues[0].Substring(key.Length + 1, postValues[0].Length - key.Length - 1);
                            advertPlaceKey = postValues[1];
                            advertKey = postValues[2];
                        }

                        // The click is recorded only when keys were present, and it is awaited
                        // before the URL is launched.
                        if (advertPlaceKey != string.Empty)
                        {
                            await new AdvertisingService().ClickAdAsync(advertPlaceKey, advertKey, string.Empty);
                        }
                        await Launcher.LaunchUriAsync(new Uri(url));

                        // The app exits after launching the ad URL. An exception anywhere above
                        // also exits the app, through the catch.
                        Application.Current.Exit();
                    }
                }
            }
            catch (Exception)
            {
                Application.Current.Exit();
            }
        }
    }
}
