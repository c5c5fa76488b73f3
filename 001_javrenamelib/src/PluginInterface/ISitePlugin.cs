using System;
using javrenamelib;

namespace PluginInterface
{
    /// <summary>
    /// The site plugin as the plugin manager reaches it; ISitePlugin2 adds to it.
    /// </summary>
    public interface ISitePlugin
    {
        // プラグインのログ出力
        event EventHandler<EventArgsDebugLog> DebugLog;

        // Initialize(param)
        //   プラグインを初期化する。param はサイト設定INIファイル名
        //   戻り値:   true = 成功，false = 失敗
        bool Initialize(string param);

        // GetSiteName()
        //   サイト名を返す。null のプラグインは使用されない
        string GetSiteName();

        // GetIdent()
        //   プラグインのインスタンスごとに一意な識別子を返す
        string GetIdent();
    }
}
