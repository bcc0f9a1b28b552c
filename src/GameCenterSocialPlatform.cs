/*
 * Adds nothing to SocialPlatform, so its reports use the base class's log-only or empty methods.
 */
using UnityEngine;

public class GameCenterSocialPlatform : SocialPlatform {
}
