/*
 * Pairs a fill symbol with a name, a creation time and an identifier, and tags itself with the
 * Type string FSymbolWithNameAndData.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class FSymbolWithNameAndData : TypeObject
    {
        /// <summary>
        /// UID，保持唯一性
        /// </summary>
        public string UID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 创建的时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 渲染的类型
        /// </summary>
        public FSymbol FSymbol { get; set; }

        public FSymbolWithNameAndData()
        {
            // Each construction draws a new GUID string, so instances created separately differ.
            // CreateTime stays at default(DateTime) and FSymbol stays null until they are
            // assigned.
            UID = Guid.NewGuid().ToString();
            Type = "FSymbolWithNameAndData";
        }
    }
}
