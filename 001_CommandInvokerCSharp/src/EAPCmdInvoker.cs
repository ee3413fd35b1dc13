/*
 * Runs commands by id from a Command.json stored under a CAD-specific configuration path. The
 * constructor loads the file once. Invoke looks up the command object and walks its Procedures
 * array in order, merging each entry into one accumulating procedure. If the caller passed
 * parameter JSON, Invoke lays it over the procedure's Parameter object, then runs the procedure
 * through EAPCmdExcutor. Invoke returns the result left by the procedures, or an empty string when
 * the id is missing or any step fails.
 */
using System.Collections.Generic;
using JsonObjectCSharp;
using CommonHelperCSharp;

namespace CommandInvokerCSharp
{
    /**
	 * @brief 按照json文件定义的内容，查找对应的函数，放入参数进行调用，然后创建Result数据。
	 */
    public class EAPCmdInvoker
    {
        public EAPCmdInvoker(string _cadName,bool _initMFC)
        {
           
			PathHelper pathHelper = new PathHelper();
            string path = pathHelper.GetCADCfgPath(_cadName);

            m_cmdCfgFile.CreateFromFile(path + "/Command.json");
            m_bInitMFC = _initMFC;
        }

        public string Invoke(string _commandId, string _parameter = "")
        {
            //获取命令
            EAPCmdCfgBody cfgCmd = m_cmdCfgFile.GetCmdCfgObjectValue(_commandId);
            if (null == cfgCmd)
            {//找不到_commandId
                return "";
            }
            //执行
            List<EAPCmdCfgBody> cfgProcedures = cfgCmd.GetCmdCfgObjectListValue("Procedures");
			string valueString = "";     //结果处理使用
			// This object is created once, outside the loop, so each merge builds on the
			// procedures before it.
			EAPCmdCfgBody procedureCur = new EAPCmdCfgBody();
			foreach (var cfgProcedure in cfgProcedures)
			{
				procedureCur.Merge<EAPCmdCfgBody>(cfgProcedure);    //如果有多层，需要进行合并

				if (_parameter.Length != 0)     //填充入参对应的Parameter
				{
					// When the merged procedure has no Parameter, the caller's values start from
					// an empty object.
					CJsonObject para1 = procedureCur.GetObjectValue<CJsonObject>("Parameter") ?? new CJsonObject();
					CJsonObject para2 = new CJsonObject();
					para2.CreateFromString(_parameter);

					// Caller keys override configured keys of the same name.
					para1.Merge<CJsonObject>(para2);        //把入参覆盖procedureCur中的Parameter

					procedureCur.SetObjectValue("Parameter", para1);        //把入参设置给procedureCur中的Parameter
				}

                //调用
				bool bRet = EAPCmdExcutor.Excute(procedureCur, ref valueString, m_bInitMFC);
                if (!bRet)
                {//调用失败
                    return "";
                }
            }

            // If Procedures is empty, the result is "".
            return valueString;
        }

        private EAPCmdCfgBody m_cmdCfgFile = new EAPCmdCfgBody();       //总cfg文件
		private bool m_bInitMFC = false;           //是否初始化MFC

	}
}
