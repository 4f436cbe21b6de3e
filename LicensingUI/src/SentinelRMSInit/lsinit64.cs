using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Resources;

namespace SentinelRMSInit.Constants
{
	/// <summary>
	/// This class defines error codes related to Initialization
	/// </summary>
	public class ConstantInit
	{
		/// <summary>
		/// Successful Operation
		/// </summary>
		public const uint ERR_KEY_INFO_SUCCESS =  0;  //Successful Operation

		/// <summary>
		/// Invalid Input
		/// </summary>
		public const uint ERR_INVALID_INPUT = (1);      //Invalid Input

		/// <summary>
		/// Error during Library Initialization
		/// </summary>
		public const uint ERR_INIT_LIB_FAIL = (2);      //Error during Library Initialization

		/// <summary>
		/// Sentinel RMS Util Key Information Exists
		/// </summary>
		public const uint ERR_INIT_INFO_EXISTS = (8);   //Sentinel RMS Util Key Info Exists

		/// <summary>
		/// Security Check Failed During Initialization
		/// </summary>
		public const uint ERR_INIT_SEC_FAIL = (16);     //Security Check Failed During Init

		/// <summary>
		/// Error: key.sntl Not Found
		/// </summary>
		public const uint ERR_INIT_KEY_FAIL = (32);     //Error: key.sntl Not Found

		/// <summary>
		/// Tampering Detected: key.sntl Signature Verification Failure
		/// </summary>
		public const uint ERR_INIT_KEY_SEC_FAIL = (64); //Tampering Detected: key.sntl Signature Verification Failure

		/// <summary>
		/// Windows Subsystem Specific: Opening Key for required architecture failed (Empty registry key)
		/// </summary>
		public const uint ERR_INIT_OPEN_KEY_FAIL = (128);// Windows Subsystem Specific: Opening Key for required architecture failed (Empty registry key)

		/// <summary>
		/// Error while writing Key Information
		/// </summary>
		public const uint ERR_INIT_SET_VALUE_FAIL = (1 << 8); //Error while writing Key Information

		/// <summary>
		/// Expected Key Information does not exist (Windows Specific: Empty registry key)
		/// </summary>
		public const uint ERR_INIT_QUERY_FAIL = (1 << 9); //Expected Key Information does not exist 

		/// <summary>
		/// Invalid Init File specified
		/// </summary>
		public const uint ERR_INIT_FILE_FAIL = (1 << 10); //Invalid Init File specified

		/// <summary>
		/// RMS Util Configuration file (Init File) Not Found
		/// </summary>
		public const uint ERR_INIT_FILE_OPEN_FAIL = (1 << 11); // RMS Util Configuration file (Init File) Not Found 

		/// <summary>
		/// Security Check Failed while writing File
		/// </summary>
		public const uint ERR_INIT_FILE_WRITE_FAIL = (1 << 12); //Security Check Failed while writing File

		/// <summary>
		/// Tampering detected: RMS Util Configuration File (Init File) Signature Verification Failure
		/// </summary>
		public const uint ERR_INIT_FILE_SEC_FAIL = (1 << 13); // Tampering detected: RMS Util Configuration file (Init File) Signature Verification Failure

		//Error codes for VL Services

		/// <summary>
		/// System Exception Occured
		/// </summary>
		public const uint ERR_EXCEPTION_OCCURED = (1 << 14);	// Exception Occured

		//Warning : Reuturn code for check with init files

		/// <summary>
		/// RMS Util Key Info Exists in RMS Configuration file (Init File)
		/// </summary>
		public const uint ERR_INIT_FILE_INFO_EXISTS = (1<<15);	//	RMS Util Key Info Exists in Init File

		/// <summary>
		/// Internal Error Occurred
		/// </summary>
		public const uint ERR_INTERNAL_FAIL = (1 << 16);    // Internal Error Occurred

		/// <summary>
		/// User has insufficient permissions
		/// </summary>
		public const uint ERR_INSUFFICIENT_PERMISIONS = (1 << 17);    // User has insufficient permisions

		/// <summary>
		/// Signature Verification Failure
		/// </summary>
		public const uint ERR_TAMPER_DETECTED = (1 << 18);    // Signature Verification Failure

		/// <summary>
		/// Problem in retrieving resource
		/// </summary>
		public const uint ERR_INIT_PATH_FAILED = (1 << 19);

		/// <summary>
		/// RMS Util Initialization Failed: Init File Read Error
		/// </summary>
		public const uint ERR_INIT_FILE_READ_FAIL = (1 << 20);

		/// <summary>
		/// Resource Not Available
		/// </summary>
		public const uint ERR_NORESOURCES    =(1 << 21);

		/// <summary>
		/// Mutex Lock Failure
		/// </summary>
		public const uint ERR_LOCK_ERROR      =(1<<22);

		/// <summary>
		/// RMS Util Initialization Failed: Configuration Information Failure.
		/// </summary>
		public const uint ERR_INIT_CONFIG_FAIL =(1<<23);

		/// <summary>
		/// RMS Util Time Tampering Initialization Failed.
		/// </summary>
		public const uint ERR_TIME_TAMPER_INIT_FAIL = (1 << 28);

		/// <summary>
		/// RMS Util Commuter License Initialization Failed.
		/// </summary>
		public const uint ERR_COMMUTER_PRS_INIT_FAIL = (1 << 29);

		/// <summary>
		/// RMS Util Grace License Initialization Failed.
		/// </summary>
		public const uint ERR_GRACE_PRS_INIT_FAIL = (1 << 30);

		/// <summary>
		/// RMS Util Trial License Initialization Failed.
		/// </summary>
		public const uint ERR_TRIAL_INIT_FAIL = ((uint)1 << 31);

		/// <summary>
		/// RMS Util Standard Renewable Key Initialization Failed.
		/// </summary>
		public const uint ERR_STDRVK_INIT_FAIL = (((uint)1 << 31) | (1 << 30) | (1 << 29) | (1 << 28));

		/// <summary>
		/// Feature Consumption Initiatilization Failed.
		/// </summary>
		public const uint ERR_CONSUME_INIT_FAIL = (1 << 24);

		// System error starts at 501
		/// <summary>
		/// System Error
		/// </summary>
		public const uint VLS_SYSTEM_EXCEPTION = 501;
		
	}

}
namespace SentinelRMSInit
{
	using SentinelRMSInit.Interface;
	using SentinelRMSInit.RMSException;
	using SentinelRMSInit.Constants;
	

	/// <summary>
	/// This class provides function to perform initialization.
	/// </summary>
	public class RMSDKInit
	{

        #region Public functions
        /// <summary>
		/// This function initializes standalone license system.
		/// </summary>
		/// <param name="GUID"> Standalone Key GUID.</param>
		/// <param name="featN">Standalone Feature Name.</param>
		/// <param name="featV">Standalone Feature Version.</param>
		/// <returns> Success status code.</returns>
		/// <exception cref="RMSLicenseInitializationException">A Custom RMS Initialization
		/// Exception. <para>Status codes can be obtained via RMSLicenseInitializationException.getErrorCode()</para>
		/// </exception>
		public uint sntlInitStandaloneSystem(String GUID, String featN, String featV)
		{
			// Declared outside the try so that both catch blocks can read the native status; it
			// stays 0 if the call itself throws.
			uint ret = 0;

			try
			{
				// Marshalled as ANSI strings under the stdcall convention, so the three arguments
				// must be representable in the system code page.
				ret = LSInitAPI.sntlInitStandaloneSystem(GUID, featN, featV);

                // Only zero counts as success; every other value, including warnings such as
                // ERR_INIT_INFO_EXISTS (8), leaves by an exception.
                if (ret == Constants.ConstantInit.ERR_KEY_INFO_SUCCESS)
					return ret;
				else
				{
					// Thrown with an empty message so that the catch below can add the step name;
					// the caller then gets ":sntlInitStandaloneSystem" as the message and ret as
					// the code.
					throw new RMSLicenseInitializationException(ret,"");
				}
			}
			catch(RMSLicenseInitializationException e) 
			{
			
				// The status code travels in ret, not in e, so a non-zero native status is kept,
				// and the step name is appended to whatever message the inner throw carried, which
				// is empty when it came from the status check above.
				throw new RMSLicenseInitializationException(ret,e.getErrorMessage()+":sntlInitStandaloneSystem");
			}
			catch(Exception e) 
			{ 
				// ret is still zero when the failure happened before or inside the native call,
				// for example when the library cannot be loaded or its entry point is not found;
				// such failures are reported as VLS_SYSTEM_EXCEPTION (501) so that a caller never
				// sees a zero code inside an exception.
				if(ret != ConstantInit.ERR_KEY_INFO_SUCCESS) 
					throw new RMSLicenseInitializationException(ret,e.ToString()+":sntlInitStandaloneSystem");
				else
					throw new RMSLicenseInitializationException(ConstantInit.VLS_SYSTEM_EXCEPTION,e.ToString()+":sntlInitStandaloneSystem");
						
			} 
		}

		/// <summary>
		/// This function initializes network license system.
		/// </summary>
		/// <returns> Success status code.</returns>
		/// <exception cref="RMSLicenseInitializationException">A Custom RMS Initialization
		/// Exception.<para>Status codes can be obtained via RMSLicenseInitializationException.getErrorCode()</para>
		/// </exception>
		public uint sntlInitNetworkSystem()
		{
			// Declared outside the try for the same reason as in the standalone method.
			uint ret = 0;

			try
			{
				// Takes no arguments; any failure status follows the same path as the standalone
				// call.
				ret = LSInitAPI.sntlInitNetworkSystem();

                if (ret == Constants.ConstantInit. ERR_KEY_INFO_SUCCESS)
					return ret;
				else
				{
					throw new RMSLicenseInitializationException(ret,"");
				}
			}
			catch(RMSLicenseInitializationException e) 
			{
			
				// Same rule as the standalone method: the native status comes from ret, and the
				// step name is appended to the inner message.
				throw new RMSLicenseInitializationException(ret,e.getErrorMessage()+":sntlInitNetworkSystem");
			}
			catch(Exception e) 
			{ 
				// A zero ret here means the native call never returned, so the generic system code
				// 501 is used instead.
				if(ret != ConstantInit.ERR_KEY_INFO_SUCCESS) 
					throw new RMSLicenseInitializationException(ret,e.ToString()+":sntlInitNetworkSystem");
				else
					throw new RMSLicenseInitializationException(ConstantInit.VLS_SYSTEM_EXCEPTION,e.ToString()+":sntlInitNetworkSystem");
						
			} 
		}
        #endregion
    }
}
//RMSException related code

namespace SentinelRMSInit.RMSException
{
	/// <summary>
	/// This class provides function to handle exception generated by initialization layer.
	/// </summary>
	public class RMSLicenseInitializationException : System.Exception
	{
		/// <summary>
		/// To store error code during exception
		/// </summary>
		private uint ErrorCode; 
		/// <summary>
		/// To store error output during exception
		/// </summary>
        private string ErrorMessage;

		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <param name="errorMessage">Actual exception</param>
		public RMSLicenseInitializationException( uint errorCode, string errorMessage )
		{
			// The code is stored as given, with no check against the ConstantInit values, so any
			// uint a caller passes back out of getErrorCode.
			ErrorCode = errorCode;
			ErrorMessage = errorMessage;	
		}
		
		/// <summary>
		/// default constructor
		/// </summary>
		public RMSLicenseInitializationException( )
		{
			// A code of zero here is the same value as ERR_KEY_INFO_SUCCESS, so callers cannot
			// tell this instance apart from a success code by the code alone.
			ErrorCode = 0;
			ErrorMessage = "";	
		}

		/// <summary>
		/// This function returns the error code during exception.
		/// </summary>
		/// <returns>Error Code</returns>
		public uint getErrorCode()
		{
			return ErrorCode;
		}

		/// <summary>
		/// This function returns the error output during exception.
		/// </summary>
		/// <returns>Error Output</returns>
		public string getErrorMessage()
		{
			return ErrorMessage;
		}
	}
}

namespace SentinelRMSInit.Interface
{
	using SentinelRMSInit.Constants;
	using SentinelRMSInit.RMSException;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Thin P/Invoke wrapper over the native library; both entry points return the raw status bit
	/// values defined in ConstantInit.
	/// </summary>
	internal class LSInitAPI
	{
			/// <summary>
			/// Resolved by the normal DLL search order at the first call, so a missing file shows
			/// up as an exception at call time rather than at load time.
			/// </summary>
			private const String LibraryName = "lsinit64.dll";

			//Initialization

			[DllImport(LibraryName, CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
			public static extern uint sntlInitStandaloneSystem(string GUID,string featN,string featV);

			/// <summary>
			/// ExactSpelling = false with CharSet.Ansi lets the runtime also try the name with an
			/// "A" suffix if the plain export is not found.
			/// </summary>
			[DllImport(LibraryName, CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
			public static extern uint sntlInitNetworkSystem();
	}
}
