using UnityEngine;

namespace NorvaDex.Utils
{
    /// <summary>
    /// 时间处理方法类
    /// </summary>
    public sealed class TimeUtil
    {

        private const string ZERO = "0";
        private const string DOUBLE_ZERO = "00";


        /// <summary>
        /// 私有构造
        /// </summary>
        private TimeUtil() { }


        /// <summary>
        /// 将毫秒 格式化为 字符串
        /// </summary>
        /// <param name="time">时间</param>
        /// <param name="milliSecondsDigitNum">毫秒显示位数</param>
        /// <param name="isShowHour">是否显示小时位</param>
        /// <returns>格式化后的字符串</returns>
        public static string FormatMilliSecondsToString(int time, int milliSecondsDigitNum = 2, bool isShowHour = false)
        {
            //处理 秒级别
            var sec = time / 1000;
            // Splits the input into whole seconds and a 0..999 remainder; 65432 ms gives 65 s and
            // 432 ms.
            var milliSec = time % 1000;

            if (milliSecondsDigitNum == 1)
            {
                // One digit keeps only tenths, so 432 ms shows as 4.
                milliSec /= 100;
                return string.Format("{0}:{1}", FormatSecondToString(sec, isShowHour), milliSec);
            }
            else if (milliSecondsDigitNum == 2)
            {
                // Two digits keeps hundredths, so 432 becomes 43 and 7 is padded to "07".
                milliSec /= 10;
                return string.Format("{0}:{1}", FormatSecondToString(sec, isShowHour), (milliSec < 10 ? ZERO + milliSec : milliSec.ToString()));
            }
            else
            {
                // Any digit count other than 1 or 2 shows all three millisecond digits, padded to
                // width 3, so 5 shows as "005".
                return string.Format("{0}:{1}", FormatSecondToString(sec, isShowHour), (milliSec < 10 ? DOUBLE_ZERO + milliSec : (milliSec < 100 ? ZERO + milliSec : milliSec.ToString())));
            }
        }


        /// <summary>
        /// 将秒 格式化为 字符串
        /// </summary>
        /// <param name="isShowHour">是否显示小时位</param>
        /// <returns>格式化后的字符串</returns>
        public static string FormatSecondToString(int seconds, bool isShowHour = true)
        {
            // Minutes and the leftover seconds; 3725 s gives 62 min and 5 s.
            var min = seconds / 60;
            var sec = seconds - min * 60;

            string timeStr = string.Empty;
            // Under an hour, or without the hour shown, both parts are padded to two digits, for
            // example 125 s gives "02:05" and 3725 s "62:05".
            if (min < 60 || !isShowHour)
            {
                timeStr = string.Format("{0}:{1}", (min < 10 ? ZERO + min : min.ToString()), (sec < 10 ? ZERO + sec : sec.ToString()));
            }
            else
            {
                if (isShowHour)
                {
                    //小时
                    var hour = seconds / 3600;

                    // Takes the whole hours out of the minutes, so 3725 s shows as "1:02:05";
                    // hours are not padded.
                    min -= hour * 60;
                    //格式化 小时位
                    timeStr = string.Format("{0}:{1}:{2}", hour, (min < 10 ? ZERO + min : min.ToString()), (sec < 10 ? ZERO + sec : sec.ToString()));
                }
            }

            return timeStr;
        }

    }











}
