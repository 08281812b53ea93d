/*
 * Common base for persisted entities, giving a database-generated identity key plus creation and
 * modification timestamps that derived types set themselves.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalleTro.Production.Shared.Entities
{
    public class BaseEntity
    {
        /// <summary>
        ///     Id at database
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
    }
}
