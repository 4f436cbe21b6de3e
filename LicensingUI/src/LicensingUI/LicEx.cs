using System;

namespace LicensingUI
{
    /// <summary>
    /// A licensing failure of this library, with the code that LicenseError.HandleException logs.
    /// </summary>
    public class LicEx : Exception
    {
        public LicenseError.ExceptionCode ExceptionCode { get; }

        public LicEx(string message, LicenseError.ExceptionCode code = LicenseError.ExceptionCode.General) : base(message)
        {
            ExceptionCode = code;
        }
    }
}
