/*
 * Runs one configured procedure and passes its result text back through a ref string. Excute picks
 * a path by body type. For a native DLL, it loads the library, calls the named export with the
 * parameter JSON as UTF-8 bytes, and turns the returned buffer into a JSON string. For an
 * executable, it starts an exe that sits next to this assembly, passes the whole procedure JSON as
 * the argument, and waits for it to exit. The bool result says only whether the call could be
 * made. A native function that returns a null pointer still counts as success, and it leaves an
 * error JSON in _result.
 */
using CommonHelperCSharp;
using System;
using System.Text;
using System.Runtime.InteropServices;
using JsonObjectCSharp;
using System.Reflection;
using System.Diagnostics;

namespace CommandInvokerCSharp
{
    /**
	 * @brief 根据不同的Procedure进行不同的调用，返回并组装调用的结果。
	 */
    class EAPCmdExcutor
    {
		/// <summary>
		/// Matches the native export. It takes a parameter pointer and its byte length, and writes
		/// the result length back through the ref argument.
		/// </summary>
		[System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		public delegate IntPtr Delegate_Excute(IntPtr _parameter, int _parameterLen, ref int _resultLen);
		[System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		public delegate IntPtr Delegate_Init();

		/// <summary>
		/// Only the DLL path writes _result. On other paths the caller's string keeps its earlier
		/// value.
		/// </summary>
		public static bool Excute(EAPCmdCfgBody _cfgProcedure, ref string _result , bool _initMFC = false)
        {
            switch(_cfgProcedure.GetBodyType())
            {
                case (EAPCmdCfgBody.PROCEDURE_BODY_TYPE.PROCEDURE_BODY_SCRIPT):
                    break;
                case (EAPCmdCfgBody.PROCEDURE_BODY_TYPE.PROCEDURE_BODY_DLL):
                    return ExcuteDll(_cfgProcedure, ref _result, _initMFC);
                case (EAPCmdCfgBody.PROCEDURE_BODY_TYPE.PROCEDURE_BODY_COM):
                    break;
                case (EAPCmdCfgBody.PROCEDURE_BODY_TYPE.PROCEDURE_BODY_EXE):
					return ExcuteExe(_cfgProcedure, ref _result);
				default:
                    break;
            }
			return true;
        }

        private static bool ExcuteDll(EAPCmdCfgBody _cfgProcedure, ref string _result, bool _initMFC)
        {
            PathHelper pathHelper = new PathHelper();
            // BodyName is resolved through an environment-based path lookup. An empty result means
            // the file was not found.
            string path = pathHelper.GetFilePathFromEnv(_cfgProcedure.GetStringValue("BodyName").Value);

            if (path.Length == 0)
            {//找不到路径
                return false;
            }

            //加载
            IntPtr dwDllModule = DllWrapper.LoadLibrary(path);
            if (dwDllModule == IntPtr.Zero)
            {//加载失败
                //读取失败原因
                uint uError = DllWrapper.GetLastError();
				return false;
			}

            //获取内容
			//初始化MFC
            Delegate_Init dInit = (Delegate_Init)DllWrapper.GetFunctionAddress(dwDllModule, "InitCSharp", typeof(Delegate_Init));
            Delegate_Init dUnInit = (Delegate_Init)DllWrapper.GetFunctionAddress(dwDllModule, "UnInitCSharp", typeof(Delegate_Init));
            //执行命令
            string functionName = _cfgProcedure.GetStringValue("ProcedureName").Value;
            Delegate_Excute dFunction = (Delegate_Excute)DllWrapper.GetFunctionAddress(dwDllModule, functionName, typeof(Delegate_Excute));
            if (null == dFunction)
            {//不存在对应的函数
                DllWrapper.ReleaseLibrary(dwDllModule);
                return false;
            }

            //把输入内容格式化为char*
            string parameterString = _cfgProcedure.GetStringValue("Parameter").Value;
            int iResultLen = 0;
            IntPtr pParameter = System.IntPtr.Zero;
			int iParameterLen = 0;
			// The parameter JSON is passed as UTF-8 bytes, with iParameterLen holding the byte
			// count and not the character count.
			FormatChangeHelper.StringToUtf8(parameterString, out pParameter, out iParameterLen);
			// The init and uninit calls bracket only this single function call.
			if (_initMFC) dInit();
			IntPtr pResult = dFunction(pParameter, iParameterLen, ref iResultLen);
			if (_initMFC) dUnInit();
            if (IntPtr.Zero == pResult)
            {
                //生成错误返回
                CJsonObject valueObj = new CJsonObject();
                // This produces an error result such as {"__InvokeResult__":false}, and the method
                // still returns true.
                valueObj.SetBoolValue("__InvokeResult__", false);
                _result = valueObj.ToJson();

                //释放DLL
                DllWrapper.ReleaseLibrary(dwDllModule);
                return true;
            }

            // The native result is UTF-8: read as UTF-16 and turned back into bytes, it gives the
            // raw bytes for GetString. The read can run past the single null byte, hence the cut
            // after the last '}'.
            byte[] bytes = UnicodeEncoding.Unicode.GetBytes(Marshal.PtrToStringUni(pResult));
            _result = UTF8Encoding.UTF8.GetString(bytes);

			//根据解析，把返回字符串中最后一个字符'}'以后的所有字符串舍弃
			int nLast = _result.LastIndexOf('}');
			if (nLast == -1)
			{
				nLast = _result.Length - 1;
			}
			_result = _result.Substring(0, nLast + 1);

			//释放DLL
			DllWrapper.ReleaseLibrary(dwDllModule);
            return true;
        }

		private static bool ExcuteCom(EAPCmdCfgBody _cfgProcedure, ref string _result)
		{
			return true;
		}

		private static bool ExcuteScript(EAPCmdCfgBody _cfgProcedure, ref string _result)
        {
            return true;
        }

		private static bool ExcuteExe(EAPCmdCfgBody _cfgProcedure, ref string _result)
		{
			string path = Assembly.GetExecutingAssembly().Location;
			// The exe path is built by cutting the assembly location at its last backslash, so the
			// exe must be in the same directory.
			string exePath = path.Substring(0,path.LastIndexOf('\\')) +"\\SydatoVault.exe";
			string parameterString = _cfgProcedure.ToJson();
			// Each double quote becomes three, and then the whole string is wrapped in quotes. For
			// example, {"a":1} is passed as "{"""a""":1}", so the JSON travels as one quoted
			// command-line argument.
			parameterString = parameterString.Replace("\"", "\"\"\"");
			 Process process =  Process.Start(exePath, "\""+parameterString+"\""); //传递打开exe文件的路径给Process类.Start方法
			 // This blocks until the exe exits. The exit code is not read, so this path always
			 // reports success.
			 process.WaitForExit();
			 process.Close();
			return true;
		}
	}
}
