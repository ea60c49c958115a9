/*
 * Classifies a file's contents. Indefinite is the default passed to CheckIn and UpdateDependency.
 */
namespace SpaceClaimAddIn.Server
{
  enum ContentsType
  {
    Indefinite,
    Assembly,
    Part
  }
}
