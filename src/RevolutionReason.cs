// Why the dictator fell; the index of the highlighted line "Revolution.Reason{n}" in RevolutionWhyDialog.
public enum RevolutionReason
{
	AssassinationAttempt,
	RedZone,
	TooPowerfullFaction
}
