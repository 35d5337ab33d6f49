/*
 * Carries the outcome of one database call. It holds the ResultState success flag, the SqlError
 * message, and a payload in either Data or DataTable. The message methods turn the flag into
 * user-facing text.
 */
using System;
using System.Data;


namespace IXRARIO.DAL.Gateway
{
    public class Result
    {
        public string sqlDuplicateData { get; set; }
        public string ReportParameter;
        public bool ResultState;
        public DataTable DataTable;

        public string SqlError;
        public Object Data;
        public string GetSaveMessage()
        {
            return "Data Saved Successfully";
        }
        public string GetFailMessage()
        {
            // SqlError is appended with no separator, and a null SqlError adds nothing.
            return "Data Saved Fail"+SqlError;
        }

        public string GetExecutetionMessage()
        {
            string s = "";
            // The text depends only on ResultState. SqlError is not included here.
            if (ResultState)
            {
                s = "Data Saved Successfully";
            }
            else
            {
                s = "Data Saved Failed";
            }

            return s;
        }
        public string ShowUpdateSuccessMsg()
        {
            string s = "";
            if (ResultState)
            {
                // Because + binds tighter than ??, the fallback applies to the whole concatenated
                // string. A null updateMessage just adds nothing.
                s = "Data Update Successfully..." + updateMessage ?? "";
            }
            else
            {
                s = "Data Update Fail "+ SqlError??"";
            }
            return s;
        }
        public string ShowDeleteSuccessMsg()
        {
            string s = "";
            if (ResultState)
            {
                s = "Data Deleted Successfully..." + deleteMessage??"";
            }
            else
            {
                s = "Data Deleted Fail " + SqlError??"";
            }
            return s;
        }
        /// <summary>
        /// Appended after the success text by ShowUpdateSuccessMsg; it starts empty so nothing
        /// extra appears by default.
        /// </summary>
        public string updateMessage = "";
        public string deleteMessage = "";
    }
}
