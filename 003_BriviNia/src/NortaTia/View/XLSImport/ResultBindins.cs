/*
 * Holds column mappings as one BindPair array per kind of record (client, device, medical device,
 * installation, installation element, machine), plus a lookup from translated installation-element
 * names to InstallationElementsTypes values. The arrays are assigned from outside. The getters
 * scan them linearly and return the first pair whose Property matches, and Optimise shrinks each
 * array to the pairs that actually have a column. The constructor fills the lookup once by reading
 * the translation of every enum member in every language.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Helpers;


namespace NortaTia.View.XLSImport
{
    public class ResultBindins
    {
        public BindPair[] ClientBinding;
        public BindPair[] DeviceBinding;
        public BindPair[] MedicalDeviceBinding;
        public BindPair[] InstallationBindings;
        public BindPair[] InstallationElementsBinding;
        public BindPair[] MachinesBinding;
        /// <summary>
        /// Keys are translated text and values are the enum member. The first language and member
        /// to produce a given text wins, and later duplicates are skipped.
        /// </summary>
        public Dictionary<String, InstallationElementsTypes> InstallationType = new Dictionary<String, InstallationElementsTypes>();

        public ResultBindins()
        {
            LoadTranslation();
        }

        /// <summary>
        /// Возвращает объект типа BindPair для заданного свойства, при этом BindPair.ColumnMaped содержит символьное
        /// обозначение колонки или null, если колонка не задана; null, если свойство не найдено
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public BindPair getClientBinding(BindProperty property)
        {
            for (int i=0; i<ClientBinding.Length; i++)
            {
                if (ClientBinding[i].Property == property)
                {
                    return ClientBinding[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null both when the property has no pair and when its pair has no column.
        /// ClientBinding must already be assigned, because there is no null check here, unlike in
        /// Optimise.
        /// </summary>
        public String getClientBinding_CloumnMapped(BindProperty property)
        {
            for (int i=0; i<ClientBinding.Length; i++)
            {
                if (ClientBinding[i].Property == property)
                {
                    return ClientBinding[i].ColumnMaped;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same linear scan over DeviceBinding: the first matching pair wins, and null
        /// means absent or unmapped.
        /// </summary>
        public String getDeviceBinding_CloumnMapped(BindProperty property)
        {
            for (int i = 0; i < DeviceBinding.Length; i++)
            {
                if (DeviceBinding[i].Property == property)
                {
                    return DeviceBinding[i].ColumnMaped;
                }
            }

            return null;
        }
        /// <summary>
        /// Uses the same lookup over MedicalDeviceBinding, which must be assigned before the call.
        /// </summary>
        public String getMedicalDeviceBinding_CloumnMapped(BindProperty property)
        {
            for (int i = 0; i < MedicalDeviceBinding.Length; i++)
            {
                if (MedicalDeviceBinding[i].Property == property)
                {
                    return MedicalDeviceBinding[i].ColumnMaped;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same lookup over InstallationBindings, which must be assigned before the call.
        /// </summary>
        public String getInstallationBinding_CloumnMapped(BindProperty property)
        {
            for (int i = 0; i < InstallationBindings.Length; i++)
            {
                if (InstallationBindings[i].Property == property)
                {
                    return InstallationBindings[i].ColumnMaped;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same lookup over InstallationElementsBinding, which must be assigned before the
        /// call.
        /// </summary>
        public String getInstallationElementsBinding_CloumnMapped(BindProperty property)
        {
            for (int i = 0; i < InstallationElementsBinding.Length; i++)
            {
                if (InstallationElementsBinding[i].Property == property)
                {
                    return InstallationElementsBinding[i].ColumnMaped;
                }
            }

            return null;
        }
        /// <summary>
        /// Uses the same lookup over MachinesBinding, which must be assigned before the call.
        /// </summary>
        public String getMachinesBinding_CloumnMapped(BindProperty property)
        {
            for (int i = 0; i < MachinesBinding.Length; i++)
            {
                if (MachinesBinding[i].Property == property)
                {
                    return MachinesBinding[i].ColumnMaped;
                }
            }

            return null;
        }

        private void LoadTranslation()
        {
            foreach (LanguageManager.Language l in Enum.GetValues(typeof(LanguageManager.Language)))
            {
                // The temporary language is switched first, so ReadTmpString reads that language's
                // Body section with the enum member name as the key.
                LanguageManager.Lang.SetTempLanguage(l);

                foreach (InstallationElementsTypes t in Enum.GetValues(typeof(InstallationElementsTypes)))
                {
                    String val = LanguageManager.Lang.ReadTmpString(LanguageManager.LangSection.Body.ToString(), t.ToString());
                    // Empty or missing translations are skipped, so a blank text never maps to a
                    // type.
                    if (!String.IsNullOrEmpty(val))
                    {
                        // ContainsKey guards Add, which would throw on a repeated key. If two
                        // members translate to the same text, only the member read first is kept.
                        if (!InstallationType.ContainsKey(val))
                        {
                            InstallationType.Add(val, t);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops every pair whose ColumnMaped is null or empty and keeps the order of the rest:
        /// [A→"B", B→null, C→""] becomes [A→"B"]. Null arrays stay null. After this, a getter
        /// returning null means the property is absent.
        /// </summary>
        public void Optimise()
        {
            // One list is reused for all six arrays. ToArray copies its contents, so clearing the
            // list before each later array leaves the arrays already assigned intact.
            List<BindPair> resultList = new List<BindPair>();

            if (ClientBinding != null)
            {
                for (int i = 0; i < ClientBinding.Length; i++)
                {
                    if (!String.IsNullOrEmpty(ClientBinding[i].ColumnMaped))
                    {
                        resultList.Add(ClientBinding[i]);
                    }
                }
                // No Clear is needed before the first array because the list is still new.
                ClientBinding = resultList.ToArray();
            }

            if (DeviceBinding != null)
            {
                resultList.Clear();
                for (int i = 0; i < DeviceBinding.Length; i++)
                {
                    if (!String.IsNullOrEmpty(DeviceBinding[i].ColumnMaped))
                    {
                        resultList.Add(DeviceBinding[i]);
                    }
                }
                DeviceBinding = resultList.ToArray();
            }

            if (MedicalDeviceBinding != null)
            {
                resultList.Clear();
                for (int i = 0; i < MedicalDeviceBinding.Length; i++)
                {
                    if (!String.IsNullOrEmpty(MedicalDeviceBinding[i].ColumnMaped))
                    {
                        resultList.Add(MedicalDeviceBinding[i]);
                    }
                }
                MedicalDeviceBinding = resultList.ToArray();
            }

            if (InstallationBindings != null)
            {
                resultList.Clear();
                for (int i = 0; i < InstallationBindings.Length; i++)
                {
                    if (!String.IsNullOrEmpty(InstallationBindings[i].ColumnMaped))
                    {
                        resultList.Add(InstallationBindings[i]);
                    }
                }
                InstallationBindings = resultList.ToArray();
            }

            if (InstallationElementsBinding != null)
            {
                resultList.Clear();
                for (int i = 0; i < InstallationElementsBinding.Length; i++)
                {
                    if (!string.IsNullOrEmpty(InstallationElementsBinding[i].ColumnMaped))
                    {
                        resultList.Add(InstallationElementsBinding[i]);
                    }
                }
                InstallationElementsBinding = resultList.ToArray();
            }

            if (MachinesBinding != null)
            {
                resultList.Clear();
                for (int i = 0; i < MachinesBinding.Length; i++)
                {
                    if (!String.IsNullOrEmpty(MachinesBinding[i].ColumnMaped))
                    {
                        resultList.Add(MachinesBinding[i]);
                    }
                }
                MachinesBinding = resultList.ToArray();
            }
        }
    }
}
