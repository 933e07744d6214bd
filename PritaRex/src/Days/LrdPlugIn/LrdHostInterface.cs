/*
 * Declares delegate types for setting and reading named service information strings, and an
 * interface through which a host exposes both as events.
 */
using System;
using System.Windows;

namespace Days.LrdPlugIn
{
    /// <summary>
    /// インフォメーション通知
    /// 外部アプリケーション（ホスト）に対してのインフォメーション通知
    /// </summary>
    public delegate void SetServiceInfomationHandler(String Name, String context);
    public delegate String GetServiceInfomationHandler(String Name);

    public interface ILrdHostInterface
    {

        /// <summary>
        /// If several handlers subscribe, raising this event returns only the last handler's
        /// string.
        /// </summary>
        event GetServiceInfomationHandler GetServiceInformation;
        event SetServiceInfomationHandler SetServiceInformation;

    }

}
