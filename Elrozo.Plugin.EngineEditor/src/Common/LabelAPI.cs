using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;

namespace Elrozo.Plugin.EngineEditor.Common
{
    /// <summary>
    /// The symbol the layer's renderer gives each value of a field (DLBM when no field is named)
    /// over the features of a cursor; the first feature of each value decides. A feature the
    /// renderer gives no symbol for takes defaultSymbol, or is left out when that is null.
    /// </summary>
    public static class LabelAPI
    {
        public static void GetSymbolInfos(IFeatureRenderer renderer, IFeatureCursor cursor, IDictionary<string, ISymbol> symbols, string fieldName, ISymbol defaultSymbol)
        {
            if (cursor == null || symbols == null)
                return;
            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
            {
                int index = feature.Fields.FindField(fieldName ?? "DLBM");
                object value = index < 0 ? null : feature.get_Value(index);
                string key = value == null || value is DBNull ? null : value.ToString().Trim();
                if (string.IsNullOrEmpty(key) || symbols.ContainsKey(key))
                    continue;
                ISymbol symbol = renderer?.get_SymbolByFeature(feature) ?? defaultSymbol;
                if (symbol != null)
                    symbols.Add(key, symbol);
            }
        }
    }
}
