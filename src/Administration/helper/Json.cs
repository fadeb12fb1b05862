/*
 * Nested property classes that mirror JSON payloads. One describes a printer model with a list of
 * HistoricalVersion entries. Another is a registration reply whose data carries a code. Property
 * names keep the exact casing of the JSON keys, lowercase in most classes and capitalised in
 * RegistrationReturn.
 */
using System.Collections.Generic;

namespace Administration.helper
{
    public class Json
    {
        //Json设备数据
        public class printerModel
        {
            public int id { get; set; }
            public string name { get; set; }
            public string img_url { get; set; }
            public string state { get; set; }
            public List<HistoricalVersion> data { get; set; }

        }

        //打印机返回信息
        public class RegistrationReturn
        {
            public string Success { get; set; }
            public string ResultCode { get; set; }
            public string Reason { get; set; }
            public Data data { get; set; }
        }

        //Json 打印对象
        public class Data
        {
            public string code { get; set; }
        }

        // Json 保存历史下载版本号
        public class HistoricalVersion
        {
            public int id { get; set; }
            public string name { get; set; }
            public string state { get; set; }
        }
    }
}
