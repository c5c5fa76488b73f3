/*
 * Reads one plugin's settings from the plugin section of a .jrp INI file in the constructor and
 * writes them back with Save. Fields keep their defaults for any key the file lacks.
 */
using MyCommonLib;

namespace javrenamelib
{
    public class PluginParam
    {
        public string Name = "";
        public string FileName = "";
        public string Param = "";
        /// <summary>
        /// This is the default when the file has no SortOrder. Setting.GetPlugins sorts ascending,
        /// so such plugins follow any with a smaller value.
        /// </summary>
        public int SortOrder = 65536;
        public bool Enabled = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="jrp">jrpのパス</param>
        public PluginParam(string jrp)
        {
            VCLCompat.TMemIniFile inifile = new VCLCompat.TMemIniFile(jrp, false);
            // Name holds the .jrp path, which Save opens again.
            this.Name = jrp;
            this.FileName = inifile.ReadString("plugin", "DLL", this.FileName);
            this.Param = inifile.ReadString("plugin", "Param", this.Param);
            this.SortOrder = inifile.ReadInteger("plugin", "SortOrder", this.SortOrder);
            this.Enabled = inifile.ReadBool("plugin", "Enabled", this.Enabled);

        }

        /// <summary>
        /// 保存処理
        /// </summary>
        public void Save()
        {
            VCLCompat.TMemIniFile inifile = new VCLCompat.TMemIniFile(this.Name, false);
            inifile.WriteString("plugin", "DLL", this.FileName);
            inifile.WriteString("plugin", "Param", this.Param);
            inifile.WriteInteger("plugin", "SortOrder", this.SortOrder);
            inifile.WriteBool("plugin", "Enabled", this.Enabled);
            inifile.UpdateFile();
        }

    }
}
