/*
 * Six notification kinds numbered 0 to 5, with SCORE as the default.
 */
using UnityEngine;

public enum NotificationType
{
	SCORE,
	LEVEL,
	ACHIEVEMENT,
	ASSISTANT,
	ASSISTANT_PART,
	SIDEQUEST_COLLECTION
}
