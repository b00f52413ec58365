/*
 * The start bonus choices in the main menu: random, artifact, gold or spell.
 */
namespace MainMenu {
    public enum StartBonus
    {
        Random,
        Artifact,
        Gold,
        Spell
    }
}
