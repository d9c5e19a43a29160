namespace DorviDor
{
    /// <summary>
    /// The stepping control for progress that the DorviDor window creates at start. It keeps its
    /// window; nothing else of it is used.
    /// </summary>
    public class UpdateControlWindow
    {
        private DorviDor m_Parent;

        public UpdateControlWindow(DorviDor parent)
        {
            m_Parent = parent;
        }
    }
}
