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
                string[] spl = para.Split(',');
                if (spl.Length >= 2)
                {
                    Id = spl[0];
                    if (spl[1].Contains("."))
                    {
                        var tmp = spl[1].Split('.');
                        PwGold = tmp[0];
                    }
                    else
                    {
                        PwGold = spl[1];
                    }
                }
            }

            internal void CheckInstall()
            {
                try
                {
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
                string[] spl = para.Split(',');
                if (spl.Length >= 4)
                {
                    Id = spl[0];
                    AdvertplaceId = spl[1];
                    AdvertId = spl[2];
                    PfnName = spl[3];
                }
            }

            internal string CheckInstall()
            {
                try
                {
                    AdTask adTask = new AdTask(Id, PfnName);
                    adTask.Detect();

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
