// Event id 21 (EventsD), the extra elite stage challenges, as UI_HeroGetPath and UI_Events read it.
public enum ActEventType
{
	ExtraChallengeTime = 21,
}
