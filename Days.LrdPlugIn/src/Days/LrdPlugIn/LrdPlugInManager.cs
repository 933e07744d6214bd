/*
 * Loads plug-ins once, when the singleton is built, from a "Plugin" folder under the application's
 * base directory. Each DLL's entry type lists handler type names, and each valid handler's
 * metadata is stored under the name it reports. Callers then look entries up by plug-in type or by
 * that name. The two copy interface methods do no copying themselves; they forward to delegates
 * that callers must assign first.
 */
using Days.LrdConstant;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Days.LrdPlugIn
{
    /// <summary>
    /// Both copy interfaces are implemented explicitly, so they can only be reached through an
    /// interface reference.
    /// </summary>
    public class LrdPlugInManager : ILrdMediaCopyMulti, ILrdMediaCopySingle
    {
        // 싱글톤 패턴
        static LrdPlugInManager _instance = new LrdPlugInManager();
        public static LrdPlugInManager GetInstance()
        { return _instance; }


        // 플러그인 객체 리스트
        Dictionary<string, Dictionary<LrdPluginEnum, object>> PlugInList = new Dictionary<string, Dictionary<LrdPluginEnum, object>>();

        // 플러그 목록을 참조할 Dictionary
        Dictionary<string, Object> DictionaryFunction = new Dictionary<string, Object>();

        // Delegate와 플러그인의 함수를 바인딩..
        public LrdMediaCopyMultiDelegate LrdMediaCopyMulti_Plugin;
        public LrdMediaCopySingleDelegate LrdMediaCopySingle_Plugin;

        private LrdPlugInManager()
        {
            // The folder path is built by plain concatenation, so it relies on BaseDirectory
            // ending with a path separator.
            string pluginDir = AppDomain.CurrentDomain.BaseDirectory + @"Plugin";
            if (!System.IO.Directory.Exists(pluginDir))
            {
                System.IO.Directory.CreateDirectory(pluginDir);
            }

         // 실행 경로의 Plugin 폴더에서 DLL List 뽑기
            System.IO.DirectoryInfo pluginFolder = new System.IO.DirectoryInfo(pluginDir);
            foreach (System.IO.FileInfo file in pluginFolder.GetFiles())

            {
                // The extension comparison is case-sensitive, so a file ending in ".DLL" is
                // skipped.
                if (file.Extension == ".dll")
                {
                    try                   
                    {
                        var assembly = Assembly.LoadFrom(file.FullName);
                        var fileName = file.Name.Replace(".dll", "");

                        // The entry type must have the file name as both its namespace and its
                        // class name; for example, Foo.dll must contain Foo.Foo.
                        var type = assembly.GetType($"{fileName}.{fileName}");
                        if (type == null) continue;

                        dynamic dynamicObject = Activator.CreateInstance(type);


                        List<string> plugInHandlerListName = new List<string>();
                        // The entry object fills the list with the full type names of its
                        // handlers. The calls are dynamic, so a missing method only fails at run
                        // time and is caught below.
                        dynamicObject.GetPlugInType(ref plugInHandlerListName);
                        dynamicObject = null;

                        foreach (string a in plugInHandlerListName)
                        {
                            type = assembly.GetType(a);
                            dynamic obj = Activator.CreateInstance(type);

                            // Only handlers that return exactly this marker string are registered;
                            // any others are created and then dropped.
                            if (obj.GetValidPlugIn() == "Days Plugin")
                            {
                                string name = obj.GetPlugInMatchedName();

                                Dictionary<LrdPluginEnum, object> DictionaryValueList = new Dictionary<LrdPluginEnum, object>();
                                LrdPlugInType plugInType = (LrdPlugInType)(obj.GetPlugInType());
                                DictionaryValueList.Add(LrdPluginEnum.DllName, file.FullName);          // 경로
                                DictionaryValueList.Add(LrdPluginEnum.Match, name);  // 실행 process Name
                                // This stores the handler's Type object, not the instance created
                                // above.
                                DictionaryValueList.Add(LrdPluginEnum.Type, type);        // instance
                                DictionaryValueList.Add(LrdPluginEnum.Name, obj.GetPlugInName());   // get PlugInName
                                DictionaryValueList.Add(LrdPluginEnum.PlugInType, plugInType);            // get PlugInType
                                DictionaryValueList.Add(LrdPluginEnum.Descript, obj.GetPlugInDescription());   // get PlugInDescription
                                DictionaryValueList.Add(LrdPluginEnum.Icon, obj.GetPlugInIconSource());   // get PlugInIconSource
                                DictionaryValueList.Add(LrdPluginEnum.Vender, obj.GetPlugInVenderName());   // get PlugInVenderName
                                DictionaryValueList.Add(LrdPluginEnum.Version, obj.GetPlugInVersionInfo());   // get PlugInVersionInfo
                                DictionaryValueList.Add(LrdPluginEnum.Capabilities, obj.GetCapabilities());   // get Capabilities

                                // Only uploader entries get the IsDownLoad key, so lookups of that
                                // key on other types will not find it.
                                if (plugInType == LrdPlugInType.UpLoader)
                                {
                                    DictionaryValueList.Add(LrdPluginEnum.IsDownLoad, "false");
                                }
                                // A handler that reports an empty match name is not registered. A
                                // duplicate name makes Add throw, which the catch below turns into
                                // skipping the rest of that DLL.
                                if (name != "")
                                {
                                    PlugInList.Add(name, DictionaryValueList);
                                }
                            }
                            obj = null;

                        }
                        assembly = null;
                    }
                    catch (Exception)
                    {
                        // Any load, reflection or dynamic-call failure skips the rest of this
                        // file, but entries it has already added stay registered.
                        continue;
                    }
                }
            }
        }



        // 파라미터의 타입을 포함하는 플러그의 인터페이스를 반환.
        public IEnumerable<Dictionary<LrdPluginEnum, object>> GetPlugIns(LrdPlugInType type)
        {
            // The query is deferred, so it reads PlugInList each time it is enumerated. The cast
            // unboxes the stored value, so it must be a boxed LrdPlugInType.
            var query = from j in PlugInList
                        where (LrdPlugInType)j.Value[LrdPluginEnum.PlugInType] == type
                        select j.Value;
            return query;
        }

        // 플러그인 이름에 해당하는 객체 반환.
        public Dictionary<LrdPluginEnum, object> GetPlugIn(string str)
        {
            // First throws InvalidOperationException when no plug-in has this name, rather than
            // returning null.
            return (from a in PlugInList
                    where a.Key == str
                    select a.Value).First();
        }

        #region ILrdMediaCopyMulti
        bool ILrdMediaCopyMulti.LrdMediaCopy(string srcUri, string srcRoot, string destUri, string name, out List<string> reuslt)
        {
            // The out value must be assigned on every path, so it is null whenever no delegate is
            // bound.
            reuslt = null;
            if (LrdMediaCopyMulti_Plugin != null)
                return LrdMediaCopyMulti_Plugin(srcUri, srcRoot, destUri, name, out reuslt);
            else
                return false;
        }
        #endregion

        #region ILrdMediaCopySingle
        bool ILrdMediaCopySingle.LrdMediaCopy(string srcUri, string destUri, string name, out List<string> reuslt)
        {
            // As in the multi-file version, the method returns false with a null result until
            // LrdMediaCopySingle_Plugin is assigned.
            reuslt = null;
            if (LrdMediaCopySingle_Plugin != null)
                return LrdMediaCopySingle_Plugin(srcUri, destUri, name, out reuslt);
            else
                return false;
        }
        #endregion
    }
}
