// Stand-in for Damage Numbers Pro: the files only name its namespace.
namespace DamageNumbersPro { }
