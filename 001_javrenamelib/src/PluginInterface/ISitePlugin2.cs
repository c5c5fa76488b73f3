using javrenamelib;


namespace PluginInterface
{
    //■Ver1.0 Ｃユーザーインターフェース
    public interface ISitePlugin2 : ISitePlugin
    {
        // IsDebugSupported()
        //   ＤＥＢＵＧモードの解析機能の使用可否を返す
        //   戻り値:   true = 使用可能，false = 使用不可
        bool IsDebugSupported();

        // IsTSVSupported()
        //   ＴＳＶデータ取得機能の使用可否を返す
        //   戻り値:   true = 使用可能，false = 使用不可
        bool IsTSVSupported();

        // Abort()
        // 解析処理を中止する
        void Abort();
    }
}
