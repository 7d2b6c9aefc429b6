/*
 * Stores one player's saved progress: ladder win counters and twenty TrueSkill ratings, one for
 * each mix of five match types, online or offline play, and party or classic rules.
 * setRatingByDartsMatch and getRatingByDartsMatch map a DartsMatch to a field by the same three
 * choices in the same order: MatchType, then IsOnline, then IsParty. When a slot is added or
 * renamed, both methods must change together. The online setup screen reads a rating here before
 * sending it, and writes a received rating back through the setter, along with the two Max ladder
 * counters.
 */
using Microsoft.Xna.Framework.GamerServices;
using Moserware.Skills;
using System.IO;
using melrolor;

public class SaveData
{
    /// <summary>
    /// Plain counters with no bounds or checks here; each starts at zero for a new save.
    /// </summary>
    public int OnlineLadderMatchesWon=0;
    public int OfflineLadderMatchesWon=0;
    /// <summary>
    /// The two Max counters are part of the PLAYERREADY network message. On receipt, the remote
    /// player's copies are overwritten with the sender's values, not merged or compared.
    /// </summary>
    public int MaxOfflineLadderMatchesWon=0;
    public int MaxOnlineLadderMatchesWon=0;

    /// <summary>
    /// Stores r in the slot chosen by the match's type, IsOnline and IsParty. There is no default
    /// case, so a MatchType not listed below changes nothing. For example, an online, non-party
    /// Cricket match writes OnlineClassicCRITrueSkill.
    /// </summary>
    public void setRatingByDartsMatch(DartsMatch match, Rating r)
    {
        switch (match.MatchType)
        {
            // Inside each match type, the outer test picks online or offline and the inner test
            // picks party or classic, giving four slots per type.
            case DartsMatch.MatchTypeEnum.MatchType_301: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        OnlineParty301TrueSkill = r;
                    }
                    else
                    {
                        OnlineClassic301TrueSkill = r;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        OfflineParty301TrueSkill = r;
                    }
                    else
                    {
                        OfflineClassic301TrueSkill = r;
                    }
                }
                break;

            case DartsMatch.MatchTypeEnum.MatchType_501: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        OnlineParty501TrueSkill =r;
                    }
                    else
                    {
                        OnlineClassic501TrueSkill = r;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        OfflineParty501TrueSkill = r;
                    }
                    else
                    {
                        OfflineClassic501TrueSkill = r;
                    }
                }
                break;
            // Around The Clock 10 uses the R10 fields and Around The Clock 15 uses the R15 fields.
            case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        OnlinePartyR10TrueSkill = r;
                    }
                    else
                    {
                        OnlineClassicR10TrueSkill = r;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        OfflinePartyR10TrueSkill = r;
                    }
                    else
                    {
                        OfflineClassicR10TrueSkill = r;
                    }
                }
                break;
            case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        OnlinePartyR15TrueSkill = r;
                    }
                    else
                    {
                        OnlineClassicR15TrueSkill = r;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        OfflinePartyR15TrueSkill = r;
                    }
                    else
                    {
                        OfflineClassicR15TrueSkill = r;
                    }
                }
                break;
            // Cricket uses the CRI fields.
            case DartsMatch.MatchTypeEnum.MatchType_Cricket: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        OnlinePartyCRITrueSkill = r;
                    }
                    else
                    {
                        OnlineClassicCRITrueSkill = r;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        OfflinePartyCRITrueSkill = r;
                    }
                    else
                    {
                        OfflineClassicCRITrueSkill = r;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns the slot the setter would write for the same match, so a set then a get with that
    /// match gives back the stored Rating. Each listed case returns from both branches, so none
    /// needs a break. Any other MatchType reaches default and yields null.
    /// </summary>
    public Rating getRatingByDartsMatch(DartsMatch match)
    {
        switch (match.MatchType)
        {
            case DartsMatch.MatchTypeEnum.MatchType_301: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        return OnlineParty301TrueSkill;
                    }
                    else
                    {
                        return OnlineClassic301TrueSkill;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        return OfflineParty301TrueSkill;
                    }
                    else
                    {
                        return OfflineClassic301TrueSkill;
                    }
                }
            case DartsMatch.MatchTypeEnum.MatchType_501: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        return OnlineParty501TrueSkill;
                    }
                    else
                    {
                        return OnlineClassic501TrueSkill;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        return OfflineParty501TrueSkill;
                    }
                    else
                    {
                        return OfflineClassic501TrueSkill;
                    }
                }
            case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        return OnlinePartyR10TrueSkill;
                    }
                    else
                    {
                        return OnlineClassicR10TrueSkill;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        return OfflinePartyR10TrueSkill;
                    }
                    else
                    {
                        return OfflineClassicR10TrueSkill;
                    }
                }
            case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        return OnlinePartyR15TrueSkill;
                    }
                    else
                    {
                        return OnlineClassicR15TrueSkill;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        return OfflinePartyR15TrueSkill;
                    }
                    else
                    {
                        return OfflineClassicR15TrueSkill;
                    }
                }
            case DartsMatch.MatchTypeEnum.MatchType_Cricket: if (match.IsOnline)
                {
                    if (match.IsParty)
                    {
                        return OnlinePartyCRITrueSkill;
                    }
                    else
                    {
                        return OnlineClassicCRITrueSkill;
                    }
                }
                else
                {
                    if (match.IsParty)
                    {
                        return OfflinePartyCRITrueSkill;
                    }
                    else
                    {
                        return OfflineClassicCRITrueSkill;
                    }
                }
                default: return null;
        }

    }

    /// <summary>
    /// Every rating starts at Moserware.Skills' default GameInfo DefaultRating and stays there
    /// until setRatingByDartsMatch or a direct assignment replaces it.
    /// </summary>
    public Rating OnlineClassic301TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OnlineClassic501TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OnlineClassicR10TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OnlineClassicR15TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OnlineClassicCRITrueSkill = GameInfo.DefaultGameInfo.DefaultRating;

    /// <summary>
    /// Slots read when IsOnline is false and IsParty is false.
    /// </summary>
    public Rating OfflineClassic301TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OfflineClassic501TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OfflineClassicR10TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OfflineClassicR15TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OfflineClassicCRITrueSkill = GameInfo.DefaultGameInfo.DefaultRating;

    /// <summary>
    /// Slots read when IsOnline is true and IsParty is true.
    /// </summary>
    public Rating OnlineParty301TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OnlineParty501TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OnlinePartyR10TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OnlinePartyR15TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OnlinePartyCRITrueSkill = GameInfo.DefaultGameInfo.DefaultRating;

    /// <summary>
    /// Slots read when IsOnline is false and IsParty is true.
    /// </summary>
    public Rating OfflineParty301TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OfflineParty501TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OfflinePartyR10TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OfflinePartyR15TrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
    public Rating OfflinePartyCRITrueSkill = GameInfo.DefaultGameInfo.DefaultRating;
}
