/*
 * Result of a login attempt in one of three shapes: the default constructor marks unknown
 * credentials, the UserInfo constructor a success, and the Exception constructor a failure. In
 * each shape the other fields stay false or null.
 */
using System;


namespace SolroNex.Shared
{
    public class LoginEventArgs : EventArgs
    {
        public bool ZugangsdatenUnbekannt;
        public System.Exception exception;
        public UserInfo Info;

        public LoginEventArgs()
        {                     
            ZugangsdatenUnbekannt = true;
            exception = null;
            Info = null;
        }

        public LoginEventArgs(UserInfo info)
        {          
            ZugangsdatenUnbekannt = false;
            Info = info;
            exception = null;
        }

        public LoginEventArgs(Exception ex)
        {
            ZugangsdatenUnbekannt = false;
            Info = null;
            exception = ex;
        }
    }
}
