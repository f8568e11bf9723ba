/*
 * Hands out sequential scene-node UIDs starting at 1, returning the current value before advancing
 * it.
 */
namespace Torratro.Revit.IndigoExporter.NewExport {
    public class UIDCounter {
        public SceneNodeUID GetCurrentUIDAndIncrementCounter() {
            uint curr_uid = m_uid_counter;
            m_uid_counter++;
            return new SceneNodeUID(curr_uid);
        }

        public uint GetCurrentCounter() {
            return m_uid_counter;
        }

        private uint m_uid_counter = 1;
    }
}
