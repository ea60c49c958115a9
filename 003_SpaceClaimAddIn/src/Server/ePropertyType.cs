/*
 * Names the kinds of value an IProperty's Value may hold.
 */
using System;

namespace SpaceClaimAddIn.Server
{
  enum ePropertyType
  {
    Bool,
    Int,
    Double,
    String,
    DateTime
  }
}
