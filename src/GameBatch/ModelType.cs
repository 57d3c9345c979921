/*
 * Model kinds are numbered explicitly from 1, so the default value 0 matches no member.
 */
namespace GameBatch
{
    public enum ModelType
    {
        MODEL = 1,
        PET = 2,
        FABAO = 3,
        WEAPON = 4,
        MOUNT = 5,
        WING = 6,
        YUANSHEN = 7,
        STATUEBSE = 8
    }
}
