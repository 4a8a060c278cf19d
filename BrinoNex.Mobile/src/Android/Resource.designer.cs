#pragma warning disable 1591

namespace BrinoNex.Mobile.Android {
}
#pragma warning restore 1591
