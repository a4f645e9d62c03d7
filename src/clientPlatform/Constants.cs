namespace clientPlatform {
    public static class Constants {


        #region globals

        public const string pathG4m3World = "G4M3World";
        public const string globalG4M3AESPASS = "YOUR_AES_PASSWORD";

        #endregion

        #region appConfig

        /// <summary>
        /// Game identity and credentials for the online service; the gameId and gamePass values are
        /// filled in from the services site.
        /// </summary>
        public const string appName = "koplex";
        // this comes from the services site
        public const string gameId = "YOUR_GAME_ID";
        // this comes from the services site
        public const string gamePass = "YOUR_GAME_PASSWORD";

        public const string version = "0.2";
        #endregion
    }
}
