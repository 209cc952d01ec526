// Stand-in for the DG.Tweening (DOTween) tweening library: the scripts only name its namespace in
// `using` lines and call nothing of it, so the namespace is all there is.
namespace DG.Tweening
{
    internal static class DOTween
    {
    }
}
