/*
 * Parses comma-separated strings sent from the bubble page and turns them into advertising events.
 * PwResult forwards an amount, and AdInstallResult checks an install task and reports a reward.
 */
using SeldaLor.Advertising;
using SeldaLor.Tools;
using System;

namespace SeldaLor.Bubble
{
    namespace BubbleAdvert
    {
        class PwResult
        {
            string Id;
            string PwGold;

            internal PwResult(string para)
            {
                string[] parts = para.Split(',');
                // Example: "7,12.50" gives Id "7" and PwGold "12", the text before the first dot.
                // Input with fewer than two parts leaves both fields null.
                if (parts.Length >= 2)
                {
                    Id = parts[0];
                    if (parts[1].Contains("."))
                    {
                        PwGold = parts[1].Split('.')[0];
                    }
                    else
                    {
                        PwGold = parts[1];
                    }
                }
            }

            internal void CheckInstall()
            {
                try
                {
                    // Exceptions from the event handlers are swallowed, so the bridge call still
                    // returns.
                    AdvertisingManager2.FirePwChangeEvents(PwGold);//火改变自注币数据事件
                }
                catch
                {

                }



            }
        }



        class AdInstallResult
        {
            string Id;
            string AdvertplaceId;
            string AdvertId;
            string PfnName;

            internal AdInstallResult(string para)
            {
                string[] parts = para.Split(',');
                // Example: "a,b,c,d" fills Id, AdvertplaceId, AdvertId and PfnName in that order.
                // Fewer than four parts leaves all of them null.
                if (parts.Length >= 4)
                {
                    Id = parts[0];
                    AdvertplaceId = parts[1];
                    AdvertId = parts[2];
                    PfnName = parts[3];
                }
            }

            internal string CheckInstall()
            {
                try
                {
                    AdTask adTask = new AdTask(Id, PfnName);
                    adTask.Detect();

                    // Returns "success" only when the task reports completion after Detect.
                    // Otherwise, or on any exception, the result is "fail".
                    if (adTask.IsCompleted)
                    {
                        AdvertisingManager2.FireBubbleIntegralWallRewardsChanged(PfnName);
                        return "success";

                    }
                    return "fail";
                }
                catch
                {
                }

                return "fail";
            }
        }
    }
}
