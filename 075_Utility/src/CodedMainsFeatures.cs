/*
 * Gives the names of the coded mains settings: enable, override, three times, power-on level and
 * thirteen scenes, Scene0 to Scene12. Each getter calls v.dq with a fixed number on every read.
 */
namespace Utility {
    public class CodedMainsFeatures : IFeatures {
        public string FeatureId => v.dq(351);

        public string LongName => v.dq(340);

        public string ShortName => v.dq(369);

        public string Enabled => v.dq(9432);

        public string Values => v.dq(9407);

        /// <summary>
        /// Passes 12185, as the Override getters of DloDlsFeatures and both dynadim classes do.
        /// </summary>
        public string Override => v.dq(12185);

        public string FadeTime => v.dq(269);

        public string FastFadeTime => v.dq(283);

        public string FallbackDetectionTime => v.dq(276);

        public string PowerOnLevel => v.dq(13414);

        /// <summary>
        /// The scene numbers are not in order: Scene1 passes 13469 but Scene2 passes 13461, and
        /// Scene7 passes 13133. A scene's number therefore can't be worked out from Scene0's number
        /// plus the scene's index.
        /// </summary>
        public string Scene0 => v.dq(13445);

        public string Scene1 => v.dq(13469);

        public string Scene2 => v.dq(13461);

        public string Scene3 => v.dq(13485);

        public string Scene4 => v.dq(13477);

        public string Scene5 => v.dq(13501);

        public string Scene6 => v.dq(13493);

        public string Scene7 => v.dq(13133);

        public string Scene8 => v.dq(13125);

        public string Scene9 => v.dq(13149);

        public string Scene10 => v.dq(13141);

        public string Scene11 => v.dq(13164);

        public string Scene12 => v.dq(13179);

        /// <summary>
        /// The part every scene name holds.
        /// </summary>
        public string Scene => v.dq(13437);
    }
}
