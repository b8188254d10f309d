/*
 * Contract for objects that prepare, restore and serialize themselves as JSON.
 */
namespace TELVAREN.NUI.ScratchPad.IO
{
    public interface IPersistent
    {
        void PrepareForSerialization();

        void InitAfterDeserialization();

        void FinishPreparation();

        string ToJson();
    }
}
