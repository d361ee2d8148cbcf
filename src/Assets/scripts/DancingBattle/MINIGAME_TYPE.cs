namespace game
{
    public enum MINIGAME_TYPE
    {
        MG_POTIONCRAFT
    }
}
