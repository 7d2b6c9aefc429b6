/*
 * Creates and sets up darts players for a match, loads and saves their save data as XML in a
 * storage container, and updates TrueSkill ratings after ranked two-player matches. getDartsPlayer
 * is the common factory: it picks the player class from the match type and reads saved data for
 * local player types. The other creation methods build on it and add a gamer picture, an avatar,
 * sampled highscores, or a random computer name and skill. Signed-in gamers are matched by
 * PlayerIndex against ControllingPlayer or a given index. The lazily created Instance reads the
 * computer name list once, when it is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Moserware.Skills;
using Moserware.Skills.TrueSkill;
using static melrolor.DartsArena;

namespace melrolor
{
    class DartsPlayerManager
    {
        /// <summary>
        /// The pad index whose signed-in gamer getControllingDartsPlayer and
        /// getLeaderboardDartsPlayer look for.
        /// </summary>
        public PlayerIndex ControllingPlayer;
        public PlayerIndex ControllingPlayer2;
        private static DartsPlayerManager instance;

        /// <summary>
        /// Created on first access; because the constructor reads the names file, that first access
        /// does file I/O.
        /// </summary>
        public static DartsPlayerManager Instance
        {
            get
            {
                if (instance == null) instance = new DartsPlayerManager();
                return instance;
            }
        }

        /// <summary>
        /// One entry per line of the names file, used for computer rivals; it stays empty if the
        /// file is absent.
        /// </summary>
        public List<String> nameList = new List<String>();
        public DartsPlayerManager()
        {
            readNames();
        }

        /// <summary>
        /// Only ranked matches are rated, and only the first two entries of PlayerList take part.
        /// The match type and the online and party flags choose which stored rating pair is read
        /// and then overwritten, so the two switches must stay in step. An offline match starts
        /// both players from the default rating, and its new ratings are not stored, because every
        /// store branch requires IsOnline.
        /// </summary>
        public void updateTrueSkill(DartsMatch match)
        {
            if (!match.IsRanked) return;

            DartsPlayer p1 = match.PlayerList[0];
            DartsPlayer p2 = match.PlayerList[1];
            
            TwoPlayerTrueSkillCalculator tsCalculator=new TwoPlayerTrueSkillCalculator();
            // The ids 1 and 2 only identify the two calculator players that key the returned
            // ratings.
            Player gp1 = new Player(1);
            Player gp2 = new Player(2);

            GameInfo gameInfo = GameInfo.DefaultGameInfo;

            Rating ratingPlayer1 = gameInfo.DefaultRating;
            Rating ratingPlayer2 = gameInfo.DefaultRating;

            switch (match.MatchType)
            {
                case DartsMatch.MatchTypeEnum.MatchType_301:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            ratingPlayer1 = p1.SaveData.OnlineParty301TrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlineParty301TrueSkill;
                        }
                        else
                        {
                            ratingPlayer1 = p1.SaveData.OnlineClassic301TrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlineClassic301TrueSkill;
                        }
                    }
                    break;
                case DartsMatch.MatchTypeEnum.MatchType_501:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            ratingPlayer1 = p1.SaveData.OnlineParty501TrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlineParty501TrueSkill;
                        }
                        else
                        {
                            ratingPlayer1 = p1.SaveData.OnlineClassic501TrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlineClassic501TrueSkill;
                        }
                    }
                    break;
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            ratingPlayer1 = p1.SaveData.OnlinePartyR10TrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlinePartyR10TrueSkill;
                        }
                        else
                        {
                            ratingPlayer1 = p1.SaveData.OnlineClassicR10TrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlineClassicR10TrueSkill;
                        }
                    }
                    break;
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            ratingPlayer1 = p1.SaveData.OnlinePartyR15TrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlinePartyR15TrueSkill;
                        }
                        else
                        {
                            ratingPlayer1 = p1.SaveData.OnlineClassicR15TrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlineClassicR15TrueSkill;
                        }
                    }
                    break;
                case DartsMatch.MatchTypeEnum.MatchType_Cricket:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            ratingPlayer1 = p1.SaveData.OnlinePartyCRITrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlinePartyCRITrueSkill;
                        }
                        else
                        {
                            ratingPlayer1 = p1.SaveData.OnlineClassicCRITrueSkill;
                            ratingPlayer2 = p2.SaveData.OnlineClassicCRITrueSkill;
                        }
                    }
                    break;
            }

            Team team1 = new Team(gp1, ratingPlayer1);
            Team team2 = new Team(gp2, ratingPlayer2);
            IEnumerable<IDictionary<Player, Rating>> teams = Teams.Concat(team1, team2);
            // The winner gets rank 1: ranks are {1,2} if the winner's name equals p1's, otherwise
            // {2,1}, so any other name counts as a win for p2.
            var newRatings = tsCalculator.CalculateNewRatings(gameInfo,teams,(match.MatchWinner.Name.Equals(p1.Name)?new int[]{1,2}:new int[]{2,1}));

            // Results are keyed by the Player objects, so the same gp1 and gp2 instances must be
            // used for lookup.
            Rating newRatingPlayer1 = newRatings[gp1];
            Rating newRatingPlayer2 = newRatings[gp2];

            switch (match.MatchType)
            {
                case DartsMatch.MatchTypeEnum.MatchType_301:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            p1.SaveData.OnlineParty301TrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlineParty301TrueSkill = newRatingPlayer2;
                        }
                        else
                        {
                            p1.SaveData.OnlineClassic301TrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlineClassic301TrueSkill = newRatingPlayer2;
                        }
                    }
                    break;
                case DartsMatch.MatchTypeEnum.MatchType_501:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            p1.SaveData.OnlineParty501TrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlineParty501TrueSkill = newRatingPlayer2;
                        }
                        else
                        {
                            p1.SaveData.OnlineClassic501TrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlineClassic501TrueSkill = newRatingPlayer2;
                        }
                    }
                    break;
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            p1.SaveData.OnlinePartyR10TrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlinePartyR10TrueSkill = newRatingPlayer2;
                        }
                        else
                        {
                            p1.SaveData.OnlineClassicR10TrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlineClassicR10TrueSkill = newRatingPlayer2;
                        }
                    }
                    break;
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            p1.SaveData.OnlinePartyR15TrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlinePartyR15TrueSkill = newRatingPlayer2;
                        }
                        else
                        {
                            p1.SaveData.OnlineClassicR15TrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlineClassicR15TrueSkill = newRatingPlayer2;
                        }
                    }
                    break;
                case DartsMatch.MatchTypeEnum.MatchType_Cricket:
                    if (match.IsOnline)
                    {
                        if (match.IsParty)
                        {
                            p1.SaveData.OnlinePartyCRITrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlinePartyCRITrueSkill = newRatingPlayer2;
                        }
                        else
                        {
                            p1.SaveData.OnlineClassicCRITrueSkill = newRatingPlayer1;
                            p2.SaveData.OnlineClassicCRITrueSkill = newRatingPlayer2;
                        }
                    }
                    break;
                
            }
        }

        /// <summary>
        /// Path.GetFullPath resolves the relative path against the process's current directory.
        /// Every line is added as read, blank lines included, and a missing file leaves the list
        /// unchanged.
        /// </summary>
        public void readNames()
        {
            String nameEntry = null;

            String path = Path.GetFullPath("Content/androidnames.txt");

            if (File.Exists(path))
            {
                using (StreamReader sr = new StreamReader(path))
                {

                    while (!sr.EndOfStream)
                    {
                        nameEntry = sr.ReadLine();
                        nameList.Add(nameEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a local player for the controlling gamer and returns null when no signed-in gamer
        /// has that index.
        /// </summary>
        public DartsPlayer getLeaderboardDartsPlayer()
        {
            DartsPlayer player = null;

            foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
            {
                if (signedInGamer.PlayerIndex == ControllingPlayer)
                {
                    // The 301 type only selects X01DartsPlayer; save data is read inside
                    // getDartsPlayer and again on the next line.
                    player = getDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, DartsMatch.MatchTypeEnum.MatchType_301,signedInGamer.Gamertag);
                    readPlayerFromStorage(player);

                    break;
                }
            }
            
            return player;
        }
        
        /// <summary>
        /// Uses the fixed name "Player 2", which also becomes the save file name read for local
        /// player types.
        /// </summary>
        public DartsPlayer getTempDartsPlayer(DartsPlayer.PlayerTypeEnum playerType, DartsMatch.MatchTypeEnum matchType)
        {
            return getDartsPlayer(playerType,matchType,"Player 2");
        }

        /// <summary>
        /// Replaces the player's name with the gamertag but does not reload save data for the new
        /// name. Picture and avatar are set only when available, and an unmatched index leaves the
        /// player untouched.
        /// </summary>
        internal void initPlayer(PlayerIndex index, ref DartsPlayer player)
        {
            foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
            {
                if (signedInGamer.PlayerIndex == index)
                {
                    player.Name = signedInGamer.Gamertag;
                    GamerProfile gamerProfile = signedInGamer.GetProfile();
                    if (gamerProfile != null)
                    {
                        player.GamerPicture = gamerProfile.GamerPicture;
                    }

                    if (signedInGamer.Avatar != null)
                    {
                        player.avatar = new AvatarWrapper.Avatar(new AvatarDescription(signedInGamer.Avatar.Description));
                        AvatarWrapper.AvatarGenderNeutralAnimationPreset animation = AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate;
                        // Adds 0 to 18 to the enum, picking one of 19 consecutive presets starting
                        // at Celebrate.
                        animation=animation + Global.Rnd.Next(0, 19);
                        player.avatar.StartAnimation(animation, true);

                        // 45-degree field of view at the viewport's aspect ratio, with near and
                        // far planes at 0.01 and 200.
                        player.avatar.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), Global.GraphicsDevice.Viewport.AspectRatio, 0.01f, 200.0f);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Returns the first signed-in gamer on the given index, or null if there is none.
        /// </summary>
        public SignedInGamer getSignedInGamer(PlayerIndex index)
        {
            SignedInGamer player = null;

            foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
            {
                if (signedInGamer.PlayerIndex == index)
                {
                    return signedInGamer;
                }
            }

            return player;
        }

        /// <summary>
        /// Returns null when no signed-in gamer has ControllingPlayer's index; otherwise save data
        /// is read, highscores are sampled and an avatar is attached.
        /// </summary>
        public DartsPlayer getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum playerType, DartsMatch.MatchTypeEnum matchType)
        {
            DartsPlayer player = null;
            
            foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
            {
                if (signedInGamer.PlayerIndex == ControllingPlayer)
                {
                    player = getDartsPlayer(playerType,matchType,signedInGamer.Gamertag);
                    readPlayerFromStorage(player);

                    // Takes about ten evenly spaced entries from each highscore list requested
                    // with 50. Example: 50 entries give step 6 and indexes 0, 6, ..., 48, which is
                    // nine entries; 5 entries give step 1 and all five; an empty list adds
                    // nothing.
                    for(int j=0;j<LeaderboardManager.Instance.HighscoreListCount;j++) {
                        Highscores2.Highscore[] highscores = LeaderboardManager.Instance.getHighscores(j,50);

                        int step = 1;
                        if (highscores.Length > 0)
                        {
                            step = (highscores.Length / 10) + 1;
                        }

                        // Entries are appended to tempHighscores without clearing it first.
                        for (int i = 0; i < highscores.Length; i+=step)
                        {
                            player.tempHighscores.Add(highscores[i]);
                        }
                    }

                    // The picture and the gamer's own avatar are taken only for Live-signed
                    // gamers; otherwise the next block supplies a random avatar.
                    if (signedInGamer.IsSignedInToLive)
                    {
                        GamerProfile gamerProfile = signedInGamer.GetProfile();
                        if (gamerProfile != null)
                        {
                            player.GamerPicture = gamerProfile.GamerPicture;
                        }

                        if (signedInGamer.Avatar != null)
                        {
                            player.avatar = new AvatarWrapper.Avatar(new AvatarDescription(signedInGamer.Avatar.Description));
                            AvatarWrapper.AvatarGenderNeutralAnimationPreset animation = AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate;
                            animation=animation + Global.Rnd.Next(0, 19);
                            player.avatar.StartAnimation(animation, true);

                            player.avatar.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), Global.GraphicsDevice.Viewport.AspectRatio, 0.01f, 200.0f);
                        }
                    }

                    // Guarantees the controlling player leaves this method with an avatar, either
                    // the gamer's own or a random male one.
                    if (player.avatar == null)
                    {
                        player.avatar = new AvatarWrapper.Avatar(AvatarDescription.CreateRandom(AvatarBodyType.Male));
                        AvatarWrapper.AvatarGenderNeutralAnimationPreset animation = AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate;
                        animation=animation + Global.Rnd.Next(0, 19);
                        player.avatar.StartAnimation(animation, true);

                        player.avatar.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), Global.GraphicsDevice.Viewport.AspectRatio, 0.01f, 200.0f);
                    }

                    break;
                }
            }

            return player;
        }

        /// <summary>
        /// Skill is rating shifted by a random amount within a window about maxRange wide, centred
        /// on rating. Example: rating 50 and maxRange 20 give a boost of 0 to 19 and a skill of 40
        /// to 59.
        /// </summary>
        public DartsPlayer generateRivalAndroidPlayer(DartsMatch.MatchTypeEnum matchType, int rating, int maxRange)
        {
            // NextDouble is below 1, so the cast truncates to 0 through maxRange - 1.
            int skillBoost = (int)(Global.Rnd.NextDouble() * maxRange);

            // With an empty name list, Next(0, 0) returns 0 and the indexer throws
            // ArgumentOutOfRangeException.
            String name = nameList[Global.Rnd.Next(0, nameList.Count)];

            DartsPlayer player = getDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalAndroid, matchType, name);

            player.avatar = new AvatarWrapper.Avatar(AvatarDescription.CreateRandom(AvatarBodyType.Male));
            AvatarWrapper.AvatarGenderNeutralAnimationPreset animation = AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate;
            animation=animation + Global.Rnd.Next(0, 19);
            player.avatar.StartAnimation(animation, true);

            player.avatar.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), Global.GraphicsDevice.Viewport.AspectRatio, 0.01f, 200.0f);

            player.PlayerReady = true;
            player.Skill = rating+skillBoost-maxRange/2;

            return player;
        }
        /// <summary>
        /// Same as the name overload, using the gamer's gamertag, plus the profile picture when a
        /// profile is returned.
        /// </summary>
        public DartsPlayer getDartsPlayer(DartsPlayer.PlayerTypeEnum playerType,DartsMatch.MatchTypeEnum matchType, Gamer gamer)
        {
            DartsPlayer player = getDartsPlayer(playerType,matchType,gamer.Gamertag);
                    
            GamerProfile gamerProfile = gamer.GetProfile();
            if (gamerProfile != null)
            {
                player.GamerPicture = gamerProfile.GamerPicture;
            }

            return player;
        }

        /// <summary>
        /// 301 and 501 share X01DartsPlayer, and both around-the-clock lengths share
        /// ATCDartsPlayer; the match type itself is not stored here.
        /// </summary>
        public DartsPlayer getDartsPlayer(DartsPlayer.PlayerTypeEnum playerType, DartsMatch.MatchTypeEnum matchType, String name)
        {
            DartsPlayer player = null;
            
            switch (matchType)
            {
                case DartsMatch.MatchTypeEnum.MatchType_301: player = new X01DartsPlayer(playerType, name); break;
                case DartsMatch.MatchTypeEnum.MatchType_501: player = new X01DartsPlayer(playerType,name); break;
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10: player = new ATCDartsPlayer(playerType, name); break;
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15: player = new ATCDartsPlayer(playerType, name); break;
                case DartsMatch.MatchTypeEnum.MatchType_Cricket: player = new CricketDartsPlayer(playerType, name); break;
            }

            // For local player types, loads save data from a file named after the player.
            readPlayerFromStorage(player);
            return player;
        }

        /// <summary>
        /// Saves only local and local-network players, in a file named by the player's Name inside
        /// the "DartsArena" container, which is the same path readPlayerFromStorage uses.
        /// File.Create replaces any earlier save.
        /// </summary>
        public void writePlayerToStorage(DartsPlayer p)
        {
            if ((p.PlayerType == DartsPlayer.PlayerTypeEnum.LocalPlayer) || (p.PlayerType == DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer))
            {
                // The shared storage device must already be available before saving or loading.
                StorageContainer container = Global.StorageDeviceManager.Device.OpenContainer("DartsArena");
                string filename = Path.Combine(container.Path, p.Name);

                FileStream stream = File.Create(filename);
                XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
                // XmlSerializer writes SaveData's public read-write members, so those members
                // define the file format.
                serializer.Serialize(stream, p.SaveData);
                stream.Close();

                container.Dispose();
            }
        }
        
        /// <summary>
        /// A missing file leaves the player's SaveData unchanged; other player types are not read
        /// at all.
        /// </summary>
        public void readPlayerFromStorage(DartsPlayer p)
        {
            if ((p.PlayerType == DartsPlayer.PlayerTypeEnum.LocalPlayer) || (p.PlayerType == DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer))
            {

                StorageContainer container = Global.StorageDeviceManager.Device.OpenContainer("DartsArena");
                string filename = Path.Combine(container.Path, p.Name);

                if (File.Exists(filename))
                {
                    FileStream stream = File.OpenRead(filename);
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
                    // Deserialization replaces the SaveData object as a whole rather than merging
                    // into it.
                    p.SaveData = (SaveData)serializer.Deserialize(stream);
                    stream.Close();
                }

                // The container is disposed whether or not a file was found.
                container.Dispose();
            }
        }
    }
}
