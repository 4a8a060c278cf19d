using System;

namespace BrinoNex.Mobile.Controls
{
    public interface ISvContentPage
    {
        /// <summary>
        /// Implementers raise this to mark their content as changed.
        /// </summary>
        event Action MarkAsDirty;
    }
}
