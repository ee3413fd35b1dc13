/*
 * Wraps a JSON object held in the base class's m_jsonObject so that command configuration can be
 * walked. A named property becomes a child wrapper, and a named array becomes a list of wrappers.
 * The string "Type" property maps to a procedure body kind. The children point at the same JObject
 * tokens as the parent, so changing a child also changes the parent's tree.
 */
using System;
using System.Collections.Generic;

namespace CommandInvokerCSharp
{
    class EAPCmdCfgBody : JsonObjectCSharp.CJsonObject
    {
        public EAPCmdCfgBody GetCmdCfgObjectValue(string _property)
        {
            // A missing property gives null, which EAPCmdInvoker.Invoke treats as an unknown
            // command id.
            if (null == m_jsonObject[_property])
            {
                return null;
            }
            EAPCmdCfgBody newObj = new EAPCmdCfgBody();
            // The cast throws if the property exists but is not a JSON object, for example a
            // string or an array.
            newObj.m_jsonObject = (Newtonsoft.Json.Linq.JObject)m_jsonObject[_property];
            return newObj;
        }

        public List<EAPCmdCfgBody> GetCmdCfgObjectListValue(string _property)
        {
            List<EAPCmdCfgBody> list = new List<EAPCmdCfgBody>();
            // Children keep their array order, and the procedures run in that order. Each element
            // must be an object, or the cast below throws.
            foreach (var temp in m_jsonObject[_property].Children())
            {
                EAPCmdCfgBody newObj = new EAPCmdCfgBody();
                newObj.m_jsonObject = (Newtonsoft.Json.Linq.JObject)temp;

                list.Add(newObj);
            }

            return list;
        }

        public enum PROCEDURE_BODY_TYPE
        {
            PROCEDURE_BODY_UNKNOWN = -1,
            PROCEDURE_BODY_SCRIPT = 0,
            PROCEDURE_BODY_DLL = 1,
            PROCEDURE_BODY_COM = 2,
            PROCEDURE_BODY_EXE = 3,
        }

        /// <summary>
        /// The match is exact and case-sensitive, so "script" or "DLL" returns
        /// PROCEDURE_BODY_UNKNOWN.
        /// </summary>
        public PROCEDURE_BODY_TYPE GetBodyType()
        {
            if (GetStringValue("Type").Value == "Script")
            {
                return PROCEDURE_BODY_TYPE.PROCEDURE_BODY_SCRIPT;
            }

            if (GetStringValue("Type").Value == "C++DLL")
            {
                return PROCEDURE_BODY_TYPE.PROCEDURE_BODY_DLL;
            }

            if (GetStringValue("Type").Value == "COM")
            {
                return PROCEDURE_BODY_TYPE.PROCEDURE_BODY_COM;
            }

            if (GetStringValue("Type").Value == "Exe")
            {
                return PROCEDURE_BODY_TYPE.PROCEDURE_BODY_EXE;
            }

            return PROCEDURE_BODY_TYPE.PROCEDURE_BODY_UNKNOWN;
        }
    }
}
