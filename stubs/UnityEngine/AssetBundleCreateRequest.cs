// Stand-in for Unity's AssetBundleCreateRequest (engine): not the real library.
namespace UnityEngine
{
    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle assetBundle) : base(null)
        {
            this.assetBundle = assetBundle;
        }

        public AssetBundle assetBundle { get; }
    }
}
