/*
 * Fills Text labels from per-label format strings applied to the same arguments, falling back to a
 * default text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra.UI
{
    public static class UIHelper
    {
        public static void UpdateLabels(Text[] labels, string[] formats, string defaultValue, params object[] args)
        {
            if (labels == null || labels.Length == 0) { return; }
            // With no args every label gets defaultValue, as does any label past the end of
            // formats: 3 labels, 2 formats and args {5} format labels 0 and 1 and give label 2 the
            // default.
            if (args.Length > 0)
            {
                for (int i = 0; i < labels.Length; ++i)
                {
                    if (i < formats.Length)
                    {
                        // Every format receives the whole args array, so each picks its own
                        // placeholders such as {0} or {1}.
                        var text = String.Format(formats[i], args);
                        labels[i].text = text;
                    }
                    else
                    {
                        labels[i].text = defaultValue;
                    }
                }
            }
            else
            {
                foreach (var label in labels)
                {
                    label.text = defaultValue;
                }
            }
        }
    }
}
