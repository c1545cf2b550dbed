using System;
using System.Collections.Generic;
using TORTEZA.MailExaminerCommon;
namespace OblaLor
{
    /// <summary>
    /// Contract for building a tabular report: GenerateReport starts it with the chosen columns,
    /// AddDetails adds one record row per call, and SaveReport saves it. Each step returns whether
    /// it succeeded.
    /// </summary>
    public interface IReport
    {
        /// <summary>
        /// Generate Report
        /// </summary>
        /// <param name="p_reportDetails">Report Details</param>
        /// <param name="p_ColumnNames">columns to be included in the report</param>
        /// <returns>Action successful or not</returns>
        bool GenerateReport(ReportDetails p_reportDetails, List<string> p_ColumnNames);

        /// <summary>
        /// add details to the report
        /// </summary>
        /// <param name="p_reportDetails">Report Details</param>
        /// <param name="p_record">Column in the row</param>
        /// <returns>Action successful or not</returns>
        bool AddDetails(ReportDetails p_reportDetails, List<string> p_record);

        /// <summary>
        /// Saves all the details to the report
        /// </summary>
        /// <param name="p_reportDetails">Report Details</param>
        /// <returns>Action successful or not</returns>
        bool SaveReport(ReportDetails p_reportDetails);
    }
}
