namespace LanraTro.BitStrength
{
    /// <summary>
    /// Contains the the character information about the string
    /// </summary>
    public struct CharsetStruct
    {
        /// <summary>
        /// Each flag only turns from false to true through AddCharsetEnum. A default value has all
        /// flags false.
        /// </summary>
        public bool hasNumber;

        public bool hasLowerCaseCharacter;
        public bool hasUpperCaseCharacter;

        public bool hasPunctuation;

        /// <summary>
        /// Steal the enum identifier and set the corresponding character type.
        /// </summary>
        /// <param name="charsetEnum"></param>
        public void AddCharsetEnum(CharsetEnum charsetEnum)
        {
            //if haveNumber stay true if no compare result.
            hasNumber = charsetEnum == CharsetEnum.IsNumber || hasNumber;

            hasLowerCaseCharacter = charsetEnum == CharsetEnum.IsLowerCaseCharacter || hasLowerCaseCharacter;

            hasUpperCaseCharacter = charsetEnum == CharsetEnum.IsUpperCaseCharacter || hasUpperCaseCharacter;

            hasPunctuation = charsetEnum == CharsetEnum.IsPunctuation || hasPunctuation;
        }
    }
}
