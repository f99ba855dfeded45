/*
 * Defines the result objects AppMethods returns instead of throwing, a failure flag and message
 * plus a price subclass, and ResponseException for failures the code raises itself.
 */
using System;

using Oracle.ManagedDataAccess.Client;

namespace WellaTor
{
    public class ResponseException : Exception
    {
        public ResponseException(string text) : base(text) { }
    }

    public class OracleReturnStatus
    {
        public string Message { get; set; } = string.Empty;
        public OracleReturnStatus()
        {
            Clear();
        }

        public bool IsFailure { get; set; }

        public void Clear()
        {
            IsFailure = false;
            Message = string.Empty;
        }
        /// <summary>
        /// All three Set methods end here; an inner exception's message is appended after a space,
        /// as in "outer inner".
        /// </summary>
        private void SetFailure(Exception ex)
        {
            IsFailure = true;
            string msg = ex.Message;
            if (ex.InnerException != null)
            {
                msg = msg + " " + ex.InnerException.Message;
            }
            Message = msg;
        }
        public void SetException(Exception ex)
        {
            SetFailure(ex);
        }

        public void SetResponseException(Exception ex)
        {
            SetFailure(ex);
        }

        public void SetOracleException(OracleException ex)
        {
            SetFailure(ex);
        }
    }

    public class OracleReturnStatusPris : OracleReturnStatus
    {
        /// <summary>
        /// Stays NaN unless a price is read, so a failed calculation is not mistaken for a price of
        /// 0.
        /// </summary>
        public double PrisParkering { get; set; } = Double.NaN;
    }
}
